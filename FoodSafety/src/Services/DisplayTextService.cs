/*
 * Supplies the app's user-facing strings in English or Spanish, chosen each time a property is
 * read from the application context's SelectedLanguage. Some strings are fixed pairs picked by a
 * conditional expression. Most go through GetTranslation, which looks up Spanish text in a
 * translation table loaded through the user data wrapper and falls back to a built-in Spanish
 * default or the English text. Looked-up Spanish values are kept in a per-instance dictionary. The
 * table itself is loaded lazily once a user is logged in, and it is reloaded whenever the selected
 * language changes.
 */
using FoodSafety.Common.Enums;
using FoodSafety.Entities;
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.Wrappers.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace FoodSafety.Services
{
    /// <summary>
    /// Nothing is precomputed per language, so every property read reflects the language selected
    /// at that moment.
    /// </summary>
    public class DisplayTextService: IDisplayTextService
    {
        /// <summary>
        /// Source of SelectedLanguage and LoggedInUser, and the PropertyChanged event that triggers
        /// table reloads.
        /// </summary>
        private readonly IApplicationContextService _applicationContextService;
        /// <summary>
        /// Cache of Spanish text found in the table, keyed by the exact English argument given to
        /// GetTranslation. Only successful table lookups are stored.
        /// </summary>
        private readonly IDictionary<string, string> _englishSpanishDictionary;
        private readonly ILoggingService _loggingService;
        private readonly IUserDataWrapper _userDataWrapper;
        /// <summary>
        /// Loaded translation rows. This is null or empty until a logged-in user's table is read,
        /// and it can become null again if LoadAll returns null.
        /// </summary>
        private IEnumerable<TextEntity> _textEntities;

        /// <summary>
        /// All three dependencies are stored as given. The table is not read here, because it is
        /// only loaded once a user is logged in.
        /// </summary>
        public DisplayTextService(IApplicationContextService applicationContextService,
            IUserDataWrapper userDataWrapper, ILoggingService loggingService)
        {
            _applicationContextService = applicationContextService;
            _userDataWrapper = userDataWrapper;
            _loggingService = loggingService;
            _englishSpanishDictionary = new Dictionary<string, string>();
            // Subscribing in the constructor means a language switch made later causes the table
            // to be reloaded from the user data store.
            _applicationContextService.PropertyChanged += ApplicationContextService_OnPropertyChanged;
        }

        /// <summary>
        /// Lazily loads the translation rows on first use after login. It may return an empty list
        /// or null.
        /// </summary>
        private IEnumerable<TextEntity> TextEntities
        {
            get
            {
                // An empty list counts as not loaded. An empty table, or an earlier read made
                // before login, is therefore retried on every access.
                if (_textEntities?.Any() == true)
                {
                    return _textEntities;
                }

                // The table is read only when a user is logged in. Before login a fresh empty list
                // is returned, so Spanish lookups fall back to the built-in defaults.
                if (_applicationContextService.LoggedInUser != null)
                {
                    // The null-conditional operator covers the whole chain. If LoadAll returns
                    // null, Select and ToList are skipped and _textEntities becomes null, which
                    // GetTranslation tolerates with its own null check.
                    _textEntities = _userDataWrapper.LoadAll<FSA_LANGUAGE_TRANSLATOR>()
                        ?.Select(x => new TextEntity
                        {
                            EnglishText = x.ENGLISH_TEXT,
                            SpanishText = x.SPANISH_TEXT
                        }).ToList();
                }
                else
                {
                    // Storing an empty list rather than null still lets the check above treat the
                    // table as unloaded on the next read.
                    _textEntities = new List<TextEntity>();
                }

                return _textEntities;
            }
        }

        /// <summary>
        /// The strings in this first group check for English and return the Spanish text for any
        /// other language value. They never consult the translation table, so they are available
        /// before login, for example on the login screen.
        /// </summary>
        public string Username => _applicationContextService.SelectedLanguage == SelectedLanguage.English ? "Username" : "Nombre de usuario";

        public string Password => _applicationContextService.SelectedLanguage == SelectedLanguage.English ? "Password" : "Contraseña";

        public string RememberMe => _applicationContextService.SelectedLanguage == SelectedLanguage.English ? "Remember me" : "Recuérdame";

        public string Login => _applicationContextService.SelectedLanguage == SelectedLanguage.English ? "Login" : "Ingresar";

        public string SelectLanguage => _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "Select language"
            : "Seleccione el idioma";

        public string Loading => _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "Loading..."
            : "Cargando...";

        public string EnterUsernamePassword => _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "Please enter username and password."
            : "Por favor, introduzca nombre de usuario y contraseña .";

        public string InvalidUsernamePassword => _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "Invalid username or password."
            : "Usuario o contraseña invalido.";

        public string FirstTimeUserConnectToInternet =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "First time user, please connect to the internet and try again."
            : "Usuarios de primera vez , por favor conectan a Internet y vuelve a intentarlo.";

        public string AuthenticationFailed => _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "User authentication failed."
            : "Autenticación de usuario fallida.";

        public string NetworkConnectionFailed =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "Network connection failed."
            : "Falló la conexión a la red";

        public string TooManyDeadlocks =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "Database synchronization is frozen."
            : "Se congeló la sincronización con la base de datos";

        public string PermissionDenied =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "User permission denied."
            : "Se negó el permiso al usuario";

        /// <summary>
        /// Contains two composite-format placeholders, {0} and {1}, which must be supplied to
        /// string.Format by whoever displays it.
        /// </summary>
        public string Version => _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "Version : {0} ({1})"
            : "Versión : {0} ({1})";

        public string RecordsDeleted =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.English
            ? "Records from other pool weeks that were not synced have been deleted."
            : "Se eliminaron las aplicaciones de otras semanas que no se sincronizaron en tiempo y forma.";

        #region New Application Detail Translation
        /// <summary>
        /// Each property in this region calls GetTranslation. The second argument is only a
        /// fallback: a matching row in the translation table takes precedence over it.
        /// </summary>
        public string DsaRanch => GetTranslation("DSA Ranch","Rancho DSA");

        public string Variety => GetTranslation("Variety", "Variedad");

        public string NoApplication => GetTranslation("No Application", "No Aplicación");

        public string StartTime => GetTranslation("Start Time", "Hora Inicial");

        public string Ranch => GetTranslation("Ranch", "Rancho");

        public string TradeName => GetTranslation("Trade Name", "Nombre Comercial");

        public string ActiveIngredient => GetTranslation("Active Ingredient", "Ingrediente Activo");

        public string MeasureUnit1 => GetTranslation("Measure Unit1", "Métricas 1");

        public string BlockLotSector => GetTranslation("Block/Lot/Sector", "Bloque/Lote/Sector");

        public string QuantityTotalProduct => GetTranslation("Total Amount of Product", "Cantidad Total de Producto");

        public string MeasureUnit2 => GetTranslation("Measure Unit 2", "Métricas 2");

        public string Pest => GetTranslation("What does it Control or Reason of the Application (Monitoring)", "Qué Controla o Motivo de la Aplicación (Monitoreo)");

        public string MethodOfApplication => GetTranslation("Method of Application", "Método de Aplicación");

        public string EquipmentUsed => GetTranslation("Equipment Used", "Maquinaria o Equipo Empleado");

        public string PreHarvestInterval => GetTranslation("Pre-Harvest Interval", "Días a Cosecha");

        public string EndTime => GetTranslation("End Time", "Hora Final");

        public string End => GetTranslation("End Date", "Fecha Final");

        public string Finality => GetTranslation("Finality", "Finalidad");

        public string NameOfTechnician => GetTranslation("Name of Technician", "Nombre del Técnico");

        public string Temperature => GetTranslation("Temperature", "Temperatura");

        public string Weather => GetTranslation("Weather", "Clima");

        public string NameOfApplicator => GetTranslation("Name of Applicator", "Nombre del Aplicador");

        public string Submit => GetTranslation("Submit", "Enviar");

        public string Cancel => GetTranslation("Cancel", "Cancelar");

        public string SavedSuccessfully => GetTranslation("Record saved successfully", "Guardar");

        public string LogOut => GetTranslation("Logout", "Cerrar sesión");

        public string EnterAlternativeRanchIdentifier => GetTranslation("Please enter Alternative Ranch Identifier", "Por favor, introduzca Identificador Alternativo del Rancho");

        public string EnterDsaRanchName => GetTranslation("Please enter DSA Ranch name", "Por favor, introduzca el nombre de DSA Ranch");

        public string EnterTradeName => GetTranslation("Please enter Trade name", "Por favor, introduzca el nombre comercial");

        public string EnterMeasureUnit2 => GetTranslation("Please enter Measure Unit 2", "Por favor, introduzca Métricas 2");

        public string EnterBlock => GetTranslation("Please enter Block/Lot/Sector", "Por favor, introduzca Bloque / Lote / Sector");

        public string EnterUnit => GetTranslation("Please enter Quantity Total Product", "Por favor, introduzca la cantidad total del producto");

        public string EnterPest => GetTranslation("Please enter field [What does it control or reason of the application monitoring]", "Por favor [¿Qué controla ni razón de la monitorización de aplicaciones]");

        public string EnterMethod => GetTranslation("Please enter Method", "Por favor, introduzca Método");

        public string EnterEquipmentUsed => GetTranslation("Please enter Equipment Used", "Por favor, introduzca la máquinaria o equipo empleado");

        public string EnterFinality => GetTranslation("Please enter Finality", "Por favor, introduzca la Finalidad");

        public string EnterNameOfTechnician => GetTranslation("Please enter Name of Technician", "Por favor, introduzca el nombre de Técnico");

        public string EnterTemperature => GetTranslation("Please enter Temperature", "Por favor, introduzca la temperatura");

        public string EnterWeather => GetTranslation("Please enter Weather", "Por favor, introduzca el clima");

        public string EnterOperatorName => GetTranslation("Please enter Name of Applicator", "Por favor, introduzca el nombre del aplicador");

        public string EnterEndDateGreaterThan => GetTranslation("End Date should be equal or greater than the Start Date", "Fecha de finalización debe ser igual o mayor que la fecha de inicio");

        public string EnterEndTimeGreaterThan => GetTranslation("End Time should be greater than the Start Time", "Hora de finalización debe ser mayor que la hora de inicio");

        public string StartDate => GetTranslation("Start Date", "Fecha Inicial");

        public string SelectRanch => GetTranslation("Select Ranch", "Seleccionar Rancho");

        public string NoRanchSelected => GetTranslation("No Ranch Selected", "Sin Ranch seleccionada");

        public string DSARanch => GetTranslation("DSA Ranch #", "# Rancho DSA");

        public string AlternativeRanchIdentifier => GetTranslation("Alternative Ranch Identifier", "Identificador Alternativo del Rancho");

        public string EnterValidateApplicationDetailError => GetTranslation("The Application already exists for the given ranch and date. Please choose a different date", "Ya existe una aplicación para el rancho y fecha seleccionados. Por favor seleccione una fecha diferente");

        /// <summary>
        /// The empty Spanish default means that, with no table row, Spanish mode logs an error and
        /// returns the English "Email".
        /// </summary>
        public string Email => GetTranslation("Email", "");

        public string FromDate => GetTranslation("From", "De");

        public string ToDate => GetTranslation("To", "A");

        public string GenerateReport => GetTranslation("Generate Report", "Generar Reporte");

        public string EmailIsMandatory => GetTranslation("Email is Mandatory", "El correo electrónico es obligatorio");

        public string EmailIsInvalid => GetTranslation("Please provide a valid Email Address", "Por favor proporcione una dirección de correo electrónico vaild");

        public string InvalidDate => GetTranslation("To Date should be greater than From Date", "Hasta la fecha debe ser superior a partir de la fecha");

        public string ReportSaved => GetTranslation("PDF Report will be send to you via Email", "Informe PDF se envía vía correo electrónico");

        public string Search => GetTranslation("Search", "buscar");

        public string FilterByDate => GetTranslation("Filter by Date", "Filtrar por fecha");

        public string SelectMeasureUnit1 => GetTranslation("Select Measurement Unit 1", "Seleccionar métrica");

        public string SelectMeasureUnit2 => GetTranslation("Select Measurement Unit 2", "Seleccionar métrica");

        public string SelectFinality => GetTranslation("Select Finality", "Seleccionar Finalidad");

        public string AddEmail => GetTranslation("Add Email", "Añadir Correo");

        public string AlternativeRanchIdentifierShortText => GetTranslation("Alt Ranch", "Alt Rancho");

        public string EmailsCountOverflow => GetTranslation("Can't insert these many email addresses.", "No se puede insertar estas muchas direcciones de correo electrónico");

        public string InvalidBlock => GetTranslation("Invalid blocks entered", "Los bloques no válidos entraron");

        public string UpdateAvailable => GetTranslation("There is a new version of the app available. Please update.",
            "Hay una nueva versión de la aplicación disponible. Por favor actualice."
            );

        public string Update => GetTranslation("Update", "Actualizar");

        public string NextTime => GetTranslation("Next Time", "La próxima vez");

        public string AddProduct => GetTranslation("Add Product", "Agregar producto");

        public string Add => GetTranslation("Add", "Agregar");

        /// <summary>
        /// The placeholder counts differ among these three: today and yesterday take one argument,
        /// and the some-day variant takes two ({0} and {1}).
        /// </summary>
        public string LastSyncedToday => GetTranslation("Last synced today at {0}", "Sincronizado hoy a las {0}");

        public string LastSyncedYesterday => GetTranslation("Last synced yesterday at {0}", "Sincronizado ayer a las {0}");

        public string LastSyncedSomeDay => GetTranslation("Last synced {0} at {1}", "Sincronizado {0} a las {1}");

        public string TotalAmount => GetTranslation("Total Amount", "Cantidad Total");

        public string DoseShortText => GetTranslation("Dose", "Dosis");

        public string MeasureUnit1Text => GetTranslation("Measure Unit 1", "Métricas 1");

        public string Edit => GetTranslation("Edit", "Editar");

        public string EnterProduct => GetTranslation("Enter at least one product", "Por favor registre al menos un producto.");

        public string Valve => GetTranslation("Valve", "Válvula / Llave");

        public string Hoop => GetTranslation("Hoop", "Túnel");

        public string SamplePoint => GetTranslation("Sampling Point", "Punto de Muestreo");

        public string SampledLeaf => GetTranslation("Sampled Leaf", "Hoja Muestreada");

        public string Plaga => GetTranslation("Plague, Disease or Condition", "Plaga, Enfermedad o Condición");

        public string Quantity => GetTranslation("Quantity or Value", "Cantidad o Valor");

        public string SampleCount => GetTranslation("Total Sample Count", "Conteo total de la Muestra");

        public string TakePhoto => GetTranslation("Take Photo", "Tomar Foto");

        public string InspectionDate => GetTranslation("Inspection Date", "Fecha de Monitoreo");

        public string InspectionNoAccess => GetTranslation("You do not have the permission", "Usted no tiene permisos de monitoreador.");

        public string EnterInspectionDate => GetTranslation("Please enter the date.", "Por favor introduzca la fecha.");

        public string EnterValve => GetTranslation("Please enter the valve number.", "Por favor introduzca el número de válvula.");

        public string InvalidValve => GetTranslation("The valve number is invalid, it must be two characters long.", "El número de válvula es inválido, debe constar de dos caracteres.");

        public string InvalidCharacterValve => GetTranslation("The valve has invalid characters.", "La válvula contiene caracteres inválidos.");

        public string EnterSamplePoint => GetTranslation("Please enter the sampling point number.", "Por favor introduzca el número del punto de muestreo.");

        public string EnterPlaga => GetTranslation("Please enter the plague, disease or condition.", "Por favor introduzca la plaga, enfermedad o condición.");

        public string EnterQuantity => GetTranslation("Please enter the quantity or value.", "Por favor introduzca la cantidad o valor.");

        public string PhotoNotSupported => GetTranslation("Photo not supported", "Foto no compatible");

        public string SelectInspectionType => GetTranslation("Please select a method to add inspection again.", "Seleccione un método para agregar otro registro de monitoreo.");

        public string AlreadyExist => GetTranslation("Inspection already exists.", "Ya existe un registro idéntico.");

        /// <summary>
        /// English and Spanish arguments are identical here, so without a table row both languages
        /// show the same text.
        /// </summary>
        public string InvalidBarcodeMessage => GetTranslation("Invalid barcode.", "Invalid barcode.");

        public string Comment => GetTranslation("Comments", "Comentarios");

        public string Clone => GetTranslation("Clone", "Clon");

        public string Left => GetTranslation("Previous Inspection", "Inspección previa");

        public string Right => GetTranslation("Next Inspection", "Siguiente inspección");

        public string Sync => GetTranslation("Sync", "Sincronizar");

        public string NoRolesAssigned => GetTranslation("You don't have roles assigned. Please contact the administrator.", "No tiene roles asignados. Póngase en contacto con el administrador.");

        public string SyncInProgress => GetTranslation("Sync in progress. Please try after sometime.", "Sincronización en progreso. Por favor, intente después de algún tiempo.");

        public string NoRecordFound => GetTranslation("No record found.", "Ningún record fue encontrado.");

        public string Hectare => GetTranslation("Hectare", "Hectárea");

        public string DosePerHectare => GetTranslation("Dose (Kg or L per Hectare)", "Dósis (Kg o L por Hectárea)");

        /// <summary>
        /// With an empty Spanish default, a missing table row makes Spanish mode return the English
        /// text after logging an error.
        /// </summary>
        public string EnterHectare => GetTranslation("Enter hactare.", "");

        public string CameraPermission => GetTranslation("Oops, something went wrong!! Might be camera permission or user cancellation.", "");

        #endregion

        #region Family Of Components
        /// <summary>
        /// This region checks for Spanish rather than English, so any language value other than
        /// Spanish yields the English text. The earlier fixed strings do the reverse, treating
        /// anything other than English as Spanish.
        /// </summary>
        public string AddProductDetail => _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
            ? "Agregar Producto"
            : "Add Product Detail";

        public string ApplicationDetail => _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
            ? "Aplicaciones"
            : "Application Detail";

        public string CreateApplicationDetail =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
            ? "Crear Aplicaciones"
            : "Create Application Detail";

        public string CreateInspectionDetail =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
                ? "Registrar Monitoreo"
                : "Create Inspection Detail";

        public string EditInspectionDetail =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
                ? "Editar Monitoreo"
                : "Edit Inspection Detail";

        public string PDFReport => _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
            ? "Reporte PDF"
            : "PDF Report";

        public string ListOfApplicationDetail =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
            ? "Listado de Aplicaciones"
            : "List of Applications";

        public string ListOfInspection =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
                ? "Listado de Monitoreo"
                : "List of Inspections";

        public string ListOfProducts => _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
            ? "Listado de Productos"
            : "List Products";

        public string ListOfRanch => _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
            ? "Lista de los Rancho"
            : "List of Ranches";

        public string ListOfPesticides => _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
            ? "Lista de los Plaguicidas"
            : "List of Pesticides";

        public string ListOfSampleLeaf =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
                ? "Lista de hojas de muestra"
                : "List of Sample Leaves";

        public string ListOfPlagueOrDisease =>
            _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish
                ? "Lista de plagas o enfermedades"
                : "List of Plague or Disease";
        #endregion

        /// <summary>
        /// Handles context property changes and reloads the translation table when the language
        /// changes for a logged-in user.
        /// </summary>
        private void ApplicationContextService_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes, and language changes before login, are ignored. In those
            // cases TextEntities loads the table lazily on its next read.
            if (_applicationContextService.LoggedInUser == null || e.PropertyName != nameof(_applicationContextService.SelectedLanguage))
            {
                return;
            }

            // This replaces the rows directly, which can leave null if LoadAll returns null.
            // _englishSpanishDictionary is not cleared, so strings cached earlier keep the Spanish
            // text found at that time.
            _textEntities = _userDataWrapper.LoadAll<FSA_LANGUAGE_TRANSLATOR>()
                ?.Select(x => new TextEntity
                {
                    EnglishText = x.ENGLISH_TEXT,
                    SpanishText = x.SPANISH_TEXT
                }).ToList();
        }

        /// <summary>
        /// Resolves one UI string. English mode returns the argument unchanged. Otherwise the order
        /// is: the cache, then the table, then the default Spanish text, then the English text. For
        /// example, in Spanish mode with a table row " variety " → "Variedad ", Variety misses the
        /// cache, matches after trimming and ignoring case, returns "Variedad", and caches it under
        /// "Variety".
        /// </summary>
        private string GetTranslation(string englishText, string defaultSpanishText = "")
        {
            // English needs neither the table nor the cache, so those are never touched in English
            // mode.
            if (_applicationContextService.SelectedLanguage == SelectedLanguage.English)
            {
                return englishText;
            }

            // The cache key is the exact, untrimmed, case-sensitive argument. Each property always
            // passes the same literal, though, so repeat reads hit the cache.
            if (_englishSpanishDictionary.ContainsKey(englishText))
            {
                return _englishSpanishDictionary[englishText];
            }

            // Finds the first row whose English text equals the argument after trimming both
            // sides, compared case-insensitively under the current culture. Reading TextEntities
            // here may trigger the lazy table load.
            var spanishText = TextEntities
                ?.FirstOrDefault(x =>
                    x.EnglishText.Trim().Equals(englishText.Trim(), StringComparison.CurrentCultureIgnoreCase))
                ?.SpanishText?.Trim();

            // A missing or blank Spanish entry is logged and answered with the built-in text.
            // Nothing is cached in that case, so each later read of that property repeats the
            // table search and logs again.
            if (string.IsNullOrWhiteSpace(spanishText) && _applicationContextService.SelectedLanguage == SelectedLanguage.Spanish)
            {
                _loggingService.Error(new CultureNotFoundException("Spanish text missing for : " + englishText), nameof(GetTranslation));

                // When the caller gave no usable Spanish default, the English text is shown
                // instead of an empty label. This is the case for Email, EnterHectare and
                // CameraPermission.
                if (string.IsNullOrWhiteSpace(defaultSpanishText))
                {
                    return englishText;
                }
                return defaultSpanishText;
            }

            // Reached only after a table lookup produced usable Spanish text, assuming the
            // selected language is Spanish. From then on the cache answers for this key until the
            // service instance is discarded.
            _englishSpanishDictionary.Add(englishText,spanishText);
            return spanishText;
        }
    }
}

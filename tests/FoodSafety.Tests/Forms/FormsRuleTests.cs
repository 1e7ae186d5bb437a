/*
 * Checks rules of the application, inspection, text, lookup and shared-data services against real
 * SQLite files in a fresh temporary folder per test instance. The constructor forces the
 * connectivity plugin offline before any service exists, then builds one user data wrapper and one
 * text service around a single ApplicationContextService. It then points that context at a first
 * user's database and signs that user in. The tests show the services read path, user and language
 * from that shared context when called, so a test redirects them by changing the context mid-test.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Common.Enums;
using FoodSafety.Entities;
using FoodSafety.Models;
using FoodSafety.Services;
using FoodSafety.Wrappers;
using Plugin.Connectivity;
using SQLite;
using Xunit;

namespace FoodSafety.Tests.Forms
{
    /// <summary>
    /// Rules of the Forms app's services, run on the app's own services and user database
    /// wrapper over SQLite files in a temporary folder. The device is offline, so saves stay local.
    /// </summary>
    public class FormsRuleTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, and xUnit builds a new instance per
        /// test, so every test gets its own folder and database files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "foodsafety-forms-" + Guid.NewGuid().ToString("N"));
        private readonly ApplicationContextService _context = new ApplicationContextService();
        private readonly UserDataWrapper _userData;
        private readonly DisplayTextService _texts;

        public FormsRuleTests()
        {
            Directory.CreateDirectory(_folder);
            ((ConnectivityImplementation)CrossConnectivity.Current).IsConnected = false;
            // This one wrapper is given to the text service here and to every service the tests
            // build, so they all read the same files.
            _userData = new UserDataWrapper(_context, new NetworkService(null), new SyncService(_context, null));
            _texts = new DisplayTextService(_context, _userData, new LoggingService(_userData, _context, null));
            // UserDatabase has already created the file and its tables, so the services find the
            // tables existing but empty.
            _context.UserDatabasePath = UserDatabase("ana");
            _context.LoggedInUser = new UserEntity { UserName = "ana", EncodedPassword = "YW5h", PartnerId = 7 };
        }

        /// <summary>
        /// xUnit disposes each test instance, so later tests in the process do not stay offline.
        /// </summary>
        public void Dispose()
        {
            ((ConnectivityImplementation)CrossConnectivity.Current).IsConnected = true;
        }

        [Fact]
        public async Task A_day_without_application_and_applications_exclude_each_other_per_ranch_and_day()
        {
            var applications = new ApplicationService(_userData, _context, _texts);
            var day = new DateTime(2024, 3, 6, 9, 0, 0);

            await applications.InsertApplicationDetail(Application(isNotAnApplication: false, "R101", day));

            // A second application the same day is allowed; a day without application is not.
            Assert.True(applications.IsApplicationDetailValid(Application(false, "R101", day.AddHours(3))));
            Assert.False(applications.IsApplicationDetailValid(Application(true, "R101", day.AddHours(3))));
            Assert.True(applications.IsApplicationDetailValid(Application(true, "R102", day)));

            // Worked case: after this insert R101 holds an application and R102 a day without
            // application. A real application on R102 that day is then refused while the next day
            // is free, so the clash is per ranch and calendar day, not per hour.
            await applications.InsertApplicationDetail(Application(true, "R102", day));

            Assert.False(applications.IsApplicationDetailValid(Application(false, "R102", day)));
            Assert.True(applications.IsApplicationDetailValid(Application(false, "R102", day.AddDays(1))));

            // A ranch typed in is matched by its identifier, not by a listed ranch of that name.
            var typedIn = Application(true, null, day);
            // With IsDSARanch false the check uses AlternativeRanchIdentifier. The day without
            // application passes although an application is stored on the listed ranch R101.
            typedIn.IsDSARanch = false;
            typedIn.AlternativeRanchIdentifier = "R101";
            Assert.True(applications.IsApplicationDetailValid(typedIn));
        }

        [Fact]
        public async Task An_inspection_equal_to_a_stored_one_that_day_is_refused_while_edits_are_saved()
        {
            var inspections = new InspectionService(_userData, _context, _texts);
            var first = Inspection("A1", new TimeSpan(8, 0, 0));
            await inspections.InsertOrUpdateInspection(first);

            // Only the time differs from the stored A1 record, so the time of day does not tell
            // inspections apart, and the save throws with the AlreadyExist text as its message.
            var again = await Assert.ThrowsAsync<CustomException>(() => inspections.InsertOrUpdateInspection(Inspection("A1", new TimeSpan(15, 30, 0))));
            Assert.Equal(_texts.AlreadyExist, again.Message);

            await inspections.InsertOrUpdateInspection(Inspection("B2", new TimeSpan(8, 0, 0)));
            // Saving first again with a new quantity updates its own row; it is not refused as a
            // duplicate of itself.
            first.Quantity = "9";
            await inspections.InsertOrUpdateInspection(first);

            var stored = (await inspections.GetInspectionDetails()).ToList();
            // Ordered by valve, A1 then B2: A1 holds the edited 9 and B2 its original 5, and no
            // third row exists.
            Assert.Equal(new[] { "9", "5" }, stored.OrderBy(x => x.Valve).Select(x => x.Quantity));
            Assert.Equal(first.InspectionId, stored.Single(x => x.Valve == "A1").InspectionId);
        }

        [Fact]
        public void Switching_language_switches_the_texts_and_rereads_the_translation_table()
        {
            // Translations go straight into the user's table. ID 2 is written again by the update
            // below.
            using (var db = new SQLiteConnection(_context.UserDatabasePath))
            {
                db.Insert(Translation(1, "Ranch", "Rancho del cuadro"));
                db.Insert(Translation(2, "Variety", "Variedad anterior"));
            }

            Assert.Equal(("Username", "Ranch"), (_texts.Username, _texts.Ranch));

            _context.SelectedLanguage = SelectedLanguage.Spanish;
            // Username has no row in the table yet still turns Spanish, while Ranch takes the
            // table's Spanish text.
            Assert.Equal(("Nombre de usuario", "Rancho del cuadro"), (_texts.Username, _texts.Ranch));

            // A translation changed by a sync is read on the next change of language.
            using (var db = new SQLiteConnection(_context.UserDatabasePath))
            {
                db.Update(Translation(2, "Variety", "Variedad nueva"));
            }

            _context.SelectedLanguage = SelectedLanguage.English;
            Assert.Equal("Variety", _texts.Variety);
            _context.SelectedLanguage = SelectedLanguage.Spanish;
            Assert.Equal("Variedad nueva", _texts.Variety);
        }

        [Fact]
        public void The_lookups_read_the_database_of_the_user_now_signed_in()
        {
            // Built while the first user's path is set. The later answer from the second file
            // shows the path is resolved on each call, not at construction.
            var lookups = new LookupService(_userData, _context);
            var anaDatabase = _context.UserDatabasePath;
            AddSampledLeaf(anaDatabase, "Young leaf", "Hoja joven");
            var luisDatabase = UserDatabase("luis");
            AddSampledLeaf(luisDatabase, "Old leaf", "Hoja vieja");

            Assert.Equal(new[] { "Young leaf" }, lookups.GetAllSampleLeaf());

            _context.UserDatabasePath = luisDatabase;
            _context.SelectedLanguage = SelectedLanguage.Spanish;
            // Path and language both change, so the answer comes from the second file's Spanish
            // column.
            Assert.Equal(new[] { "Hoja vieja" }, lookups.GetAllSampleLeaf());
        }

        [Fact]
        public void Without_a_shared_database_path_the_shared_data_is_neither_read_nor_written()
        {
            var shared = new SharedDataWrapper(_context);

            shared.Insert(new FSA_SHAREDDATA { USERNAME = "ana" });

            // The insert raises nothing, and reading yields null rather than an empty list.
            Assert.Null(shared.LoadAll<FSA_SHAREDDATA>());
        }

        private string UserDatabase(string userName)
        {
            // Opening a SQLiteConnection on a missing path creates the file; only these five
            // tables are created, each empty.
            var path = Path.Combine(_folder, userName + ".db3");
            using (var db = new SQLiteConnection(path))
            {
                db.CreateTable<FSA_PARTNER_DETAIL>();
                db.CreateTable<FSA_MOBJOBS>();
                db.CreateTable<FSA_INSPECTION_RECORDS>();
                db.CreateTable<FSA_SAMPLED_LEAF>();
                db.CreateTable<FSA_LANGUAGE_TRANSLATOR>();
            }

            return path;
        }

        /// <summary>
        /// Start and end are the same instant, and every application carries the same single
        /// product, so the tests vary only the flag, the ranch and the time.
        /// </summary>
        private ApplicationDetailEntity Application(bool isNotAnApplication, string ranch, DateTime day) =>
            new ApplicationDetailEntity(_texts)
            {
                IsNotAnApplication = isNotAnApplication,
                IsDSARanch = true,
                DsaRanchName = ranch,
                StartDate = day,
                EndDate = day,
                ProductList = new ObservableCollection<ProductEntity>
                {
                    new ProductEntity(_texts) { TradeName = "Entrust SC", TotalAmount = "2", MeasureUnit2 = "Litro" }
                }
            };

        /// <summary>
        /// The date comes from the context's current date, so every inspection built here falls on
        /// the same day and only valve and time differ.
        /// </summary>
        private InspectionEntity Inspection(string valve, TimeSpan time) =>
            new InspectionEntity(_texts)
            {
                IsDSARanch = true,
                Ranch = "R201",
                Valve = valve,
                SamplePoint = "3",
                SampledLeaf = "Young leaf",
                PlagaOrDisease = "Powdery mildew",
                Quantity = "5",
                InspectionDate = _context.CurrentDateTime.Date,
                InspectionTime = time,
                IsEditable = true
            };

        /// <summary>
        /// The fixed ID lets the language test update the same row later.
        /// </summary>
        private static FSA_LANGUAGE_TRANSLATOR Translation(int id, string english, string spanish) =>
            new FSA_LANGUAGE_TRANSLATOR
            {
                ID = id,
                ENGLISH_TEXT = english,
                SPANISH_TEXT = spanish,
                CREATION_DATE_raw = "2024-01-15 08:00:00.000",
                CREATED_BY = "admin",
                LAST_UPDATE_DATE_raw = "2024-01-15 08:00:00.000",
                LAST_UPDATED_BY = "admin"
            };

        private static void AddSampledLeaf(string database, string english, string spanish)
        {
            // Each leaf gets an English and a Spanish description; the lookup returns the one for
            // the selected language.
            using (var db = new SQLiteConnection(database))
            {
                db.Insert(new FSA_SAMPLED_LEAF { LEAF_DESCRIPTION_EN = english, LEAF_DESCRIPTION_ES = spanish });
            }
        }
    }
}

/*
 * Runs the Forms app's application-record jobs end to end on a headless Xamarin.Forms platform,
 * then checks the validation rules those jobs rely on. Each test opens a fresh FormsApp, logs in
 * and works the pages through taps, typing and commands. It then reads results back from the page,
 * from the user's local database, or from the server database after a sync. The static helpers at
 * the end find controls by binding name or by position and change them inside
 * HeadlessPlatform.Run, so bindings and commands fire on the UI thread as they would for a user.
 * The row helpers walk a list cell's element tree to find its labels, entries and buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Models;
using FoodSafety.Start;
using FoodSafety.ViewModels;
using FoodSafety.Views;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

namespace FoodSafety.Tests.Forms
{
    /// <summary>
    /// The Forms app's application record jobs (list, update prompt, view, clone, create with its
    /// ranch, products and pesticides, PDF report request, error log), run from the start as a
    /// user does, then the rules those jobs rest on.
    /// </summary>
    public class ApplicationJobsTests
    {
        /// <summary>
        /// Sunday of the current week, because DayOfWeek counts Sunday as 0. On a Wednesday it
        /// subtracts 3 days. Clones and the pool week start are expected to fall on this date.
        /// </summary>
        static DateTime WeekStart => DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);

        [Fact]
        public void The_list_shows_the_users_applications_newest_first_with_when_they_last_synced()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                // A day without application recorded on another phone reaches the server.
                app.Execute(app.ServerDatabase, "INSERT INTO FSA_PARTNER_DETAIL (PARTNER_ID, DSA_RANCHNAME, FECHA, ENDDATE, NOAPLICACION, ISRANCHAVAILABLE, ISSYNCED, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY) VALUES (1, 'R102', '2024-03-06 00:00:00.000', '2024-03-06 00:00:00.000', 1, 1, 1, '2024-03-06 18:00:00.000', 'grower1', '2024-03-06 18:00:00.000', 'grower1')");

                // Sync pulls the inserted row. The list sorts newest first, so this no-application
                // day (the later date) becomes row 0, above the record that was already there.
                app.Press("Sync");

                // A no-application row shows only ranch, flag and date. RowTexts drops hidden and
                // empty labels, so the treatment fields do not appear. The short time format
                // follows the current culture, so the expected time is built from today at 7:00.
                Assert.Equal(new[] { "Ranch :", "R102", "No Application :", "True", "Start Date :", "3/6/2024" }, RowTexts(app, "ApplicationDetailList", 0));
                Assert.Equal(new[] { "Ranch :", "R101", "No Application :", "False", "Start Date :", "3/5/2024", "Start Time :", string.Format("{0:t}", DateTime.Today.AddHours(7)), "Trade Name :", "Acramite 50WS" },
                    RowTexts(app, "ApplicationDetailList", 1));
                // One shared-data row holds the last sync time, and the label shows it in hh:mm tt
                // form.
                var lastSync = Assert.Single(app.Rows<FSA_SHAREDDATA>(app.SharedDatabase)).LASTSYNCTIME.Value;
                Assert.Equal("Last synced today at " + lastSync.ToString("hh:mm tt"), app.Find<Label>("LastSyncTime").Text);
            }
        }

        [Fact]
        public void A_newer_build_on_the_server_offers_the_update_and_opens_the_store()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                // The user logs out before the build number is raised, so the next login reads the
                // new value.
                app.Press("LogoutCommand");
                // The server's build '2' is above the app's build '1', the number the error test
                // below finds on stored errors.
                app.Execute(app.ServerDatabase, "UPDATE FSA_CONFIGURATION SET ANDROID_BUILD_NUMBER = '2'");

                // The yes answer is queued before login. Login then asks, takes the answer, and
                // opens the store page, and the list page still loads.
                app.AnswerConfirm(true);
                app.LogInAs("grower1");

                // No queued answer is left over, so the update question was asked exactly once.
                Assert.Equal(0, Acr.UserDialogs.UserDialogs.PendingConfirms);
                Assert.Contains("[open uri] https://play.google.com/store/apps/details?id=com.valvanix.foodsafetyapp", app.Shown);
                Assert.IsType<ListApplicationView>(app.Page);

                // An older build of several parts offers nothing, and the list loads.
                app.Press("LogoutCommand");
                // '0.9.1' counts as older than '1' even though it has three parts, so no question
                // is asked and the list loads its single record.
                app.Execute(app.ServerDatabase, "UPDATE FSA_CONFIGURATION SET ANDROID_BUILD_NUMBER = '0.9.1'");
                app.Launch();
                app.LogInAs("grower1");
                Assert.Single(app.List("ApplicationDetailList").ItemsSource.Cast<object>());
            }
        }

        [Fact]
        public void Tapping_an_application_shows_every_field_of_the_record()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");

                // Tapping row 0 opens the record's detail page.
                app.TapRow("ApplicationDetailList", 0);

                Assert.IsType<ApplicationDetailView>(app.Page);
                Assert.Equal("Application Detail", app.Page.Title);
                // VisibleTexts reads every shown label on the page in element order, captions and
                // values alternating. The times use the culture's short format, as in the list.
                Assert.Equal(new[]
                {
                    "No Application :", "False", "DSA Ranch :", "True", "Ranch :", "R101", "Block/Lot/Sector :", "B1", "Hectare :", "4",
                    "Start Date :", "3/5/2024", "Start Time :", string.Format("{0:t}", DateTime.Today.AddHours(7)), "Trade Name :", "Acramite 50WS",
                    "What does it Control or Reason of the Application (Monitoring) :", "Two-spotted spider mite", "Dose (Kg or L per Hectare) :", "1.00",
                    "Measure Unit1 :", "lb", "Total Amount of Product :", "4", "Measure Unit 2 :", "lb/acre", "Method of Application :", "Foliar",
                    "Equipment Used :", "Aspersora de mochila", "End Time :", string.Format("{0:t}", DateTime.Today.AddHours(8.5)), "End Date :", "3/5/2024",
                    "Temperature :", "18", "Weather :", "Soleado", "Finality :", "Preventivo", "Name of Technician :", "Juan Pérez", "Name of Applicator :", "Luis Gómez"
                }, VisibleTexts(app));
            }
        }

        [Fact]
        public void Clone_fills_the_form_from_the_record_and_saves_a_new_one_in_this_week()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                app.TapRow("ApplicationDetailList", 0);

                // Clone opens the create form filled from the record. The ranch, blocks, hectares
                // and pickers are copied.
                app.Press("Clone");

                Assert.IsType<CreateApplicationView>(app.Page);
                Assert.Equal(("R101", "B1", "4", "Soleado", "Preventivo"), (app.Find<Label>("SelectRanchText").Text, app.Entry("Bloques").Text, app.Entry("Hectare").Text,
                    app.Find<Picker>("SelectedWeather").SelectedItem, app.Find<Picker>("SelectedFinality").SelectedItem));
                // The pickers hold the date inside this week and the record's times.
                Assert.Equal(WeekStart, app.Find<DatePicker>("StartDate").Date);
                // The date moves into the current week, while the record's start and end times are
                // kept.
                Assert.Equal((new TimeSpan(7, 0, 0), new TimeSpan(8, 30, 0)), (app.Find<TimePicker>("StartTimeSpan").Time, app.Find<TimePicker>("EndTimeSpan").Time));
                // The first submit opens the product page, filled with the record's product.
                // Changing the amount and submitting returns to the product list, and the next
                // submit saves the record.
                app.Press("SubmitCommand");
                Assert.Equal(("Acramite 50WS", "Two-spotted spider mite"), (app.Find<Label>("TradeName").Text, app.Find<Label>("PestReason").Text));
                app.Type("TotalAmount", "6");
                app.Press("SubmitCommand");
                app.Press("SubmitCommand");

                Assert.Equal("Record saved successfully", app.LastToast);
                var records = app.Rows<FSA_PARTNER_DETAIL>(app.ServerDatabase);
                // The source record keeps its own date. The clone is the only other row, saved
                // with the new amount of 6 and the week-start date.
                Assert.Equal(new DateTime(2024, 3, 5), records.Single(r => r.PARTNER_DETAILID == 1).FECHA);
                var clone = Assert.Single(records, r => r.PARTNER_DETAILID != 1);
                Assert.Equal(("R101", "B1", 4m, "Acramite 50WS", "Bifenazate", 6m, "lb/acre", WeekStart), (clone.DSA_RANCHNAME, clone.BLOQUES, clone.HECTARE.Value, clone.PRODUCTCO, clone.PESTICIDE, clone.UNIT.Value, clone.METRICS2, clone.FECHA));
            }
        }

        [Fact]
        public void A_new_application_on_a_searched_ranch_with_a_searched_pesticide_is_saved_and_synced()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                app.Press("CreateApplicationCommand");
                // A new form starts on today. Its button reads Add Product because a treatment
                // needs at least one product.
                Assert.Equal((DateTime.Today, "Add Product"), (app.Find<DatePicker>("StartDate").Date, app.Button("SubmitCommand").Text));

                app.Tap("SelectRanchText");
                // Searching by part of the code narrows the ranch list before the tap.
                Search(app, "RanchSearched", "101");
                app.Tap("R101");
                FillApplication(app);
                app.Press("Add Product");
                // The product page starts from the last product applied, then the trade name is picked.
                Assert.Equal("Acramite 50WS", app.Find<Label>("TradeName").Text);
                app.Tap("TradeName");
                Assert.IsType<PesticideView>(app.Page);
                // A lowercase search finds the mixed-case name, so the search ignores case.
                Search(app, "PesticideSearched", "movento");
                app.Tap("Movento 150 OD");
                var product = app.ViewModel<AddProductViewModel>().ProductDetail;
                // Picking a pesticide fills in the reason and the active ingredient from the
                // pesticide list.
                Assert.Equal(("Movento 150 OD", "Greenhouse whitefly", "Spirotetramat"), (product.TradeName, app.Find<Label>("PestReason").Text, product.ActiveIngredient));
                app.Type("TotalAmount", "2");
                Pick(app, "MeasureUnit2", "Litro");
                // The dose is the total amount divided by hectares: 2 / 4 = 0.50. Measure Unit 1
                // follows the unit picked for the total.
                Assert.Equal(("0.50", "Litro"), (app.Entry("Dose").Text, app.Find<Picker>("MeasureUnit1").SelectedItem));
                // The first Submit returns to the product list, and the second saves the record.
                app.Press("Submit");
                Assert.IsType<ListProductView>(app.Page);
                app.Press("Submit");

                Assert.Equal("Record saved successfully", app.LastToast);
                Assert.IsType<ListApplicationView>(app.Page);
                Assert.Equal("Movento 150 OD", app.List("ApplicationDetailList").ItemsSource.Cast<ApplicationDetailEntity>().First().Productco);
                var saved = Assert.Single(app.Rows<FSA_PARTNER_DETAIL>(app.ServerDatabase), r => r.PRODUCTCO == "Movento 150 OD");
                // Acres are derived from hectares: 4 × 2.47 = 9.88. The dose and units stored are
                // the ones the product page showed.
                Assert.Equal(("R101", DateTime.Today, "A1,B2", 4m, 9.88m, 2m, 0.5m, "Litro", "Litro"), (saved.DSA_RANCHNAME, saved.FECHA, saved.BLOQUES, saved.HECTARE.Value, saved.ACRES.Value, saved.UNIT.Value, saved.DOSE_PER_HECTARE.Value, saved.METRICS, saved.METRICS2));
                Assert.Equal(("Spirotetramat", "Greenhouse whitefly", "24 h", "3", "Tractor con aspersora", "Nublado", "Curativo", 21), (saved.PESTICIDE, saved.PLAGA, saved.INTERVALO_DE_ENTRADA, saved.DIAS_A_COSECHA, saved.METODO, saved.WEATHER_CONDITION, saved.FINALIDAD, saved.TEMPERATURE.Value));
                // The land type and product come from the picked ranch. This ranch gives NonOrg,
                // while the other ranch gives Org in the next test.
                Assert.Equal((new TimeSpan(7, 0, 0), new TimeSpan(8, 30, 0), "NonOrg", "STRAW NonOrg", WeekStart), (saved.STARTTIME.Value.TimeOfDay, saved.ENDTIME.Value.TimeOfDay, saved.LANDTYPE, saved.PRODUCT, saved.POOLWEEKSTARTDATE.Value));
            }
        }

        [Fact]
        public void Products_are_added_edited_and_deleted_and_kept_when_going_back_then_each_becomes_a_record()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                app.Press("CreateApplicationCommand");
                app.Tap("SelectRanchText");
                app.Tap("R102");
                FillApplication(app);
                // The product page starts from the last product applied. An amount of 8 over 4
                // hectares gives a dose of 2.
                app.Press("SubmitCommand");
                app.Type("TotalAmount", "8");
                Pick(app, "MeasureUnit2", "Kilogramos");
                app.Press("SubmitCommand");
                AddProduct(app, "Entrust SC", "2");
                AddProduct(app, "Oxidate 2.0", "1");
                // The list holds the starting product plus the two added through the toolbar, in
                // the order they were added.
                Assert.Equal(new[] { "Acramite 50WS", "Entrust SC", "Oxidate 2.0" }, Products(app).Select(p => p.TradeName));

                // Edit the second: the form says Edit and the list shows the new amount and dose.
                app.TapRow("ProductList", 1);
                // Tapping a row opens it for editing, and the button reads Edit.
                Assert.Equal("Edit", app.Button("SubmitCommand").Text);
                app.Type("TotalAmount", "3");
                app.Press("Edit");
                // The edited row shows the new amount and its dose: 3 / 4 = 0.75.
                Assert.Contains("3", RowTexts(app, "ProductList", 1));
                Assert.Contains("0.75", RowTexts(app, "ProductList", 1));
                // The row's button deletes the third product.
                PressInRow(app, "ProductList", 2);
                Assert.Equal(new[] { "Acramite 50WS", "Entrust SC" }, Products(app).Select(p => p.TradeName));

                // Back on the form and forward again: the products are still there.
                app.Press("Cancel");
                Assert.IsType<CreateApplicationView>(app.Page);
                app.Press("SubmitCommand");
                Assert.IsType<ListProductView>(app.Page);
                Assert.Equal(2, Products(app).Count);
                // Submitting saves one record per product. Each record repeats the form's fields
                // and differs only in product, amount, dose and unit.
                app.Press("SubmitCommand");

                var saved = app.Rows<FSA_PARTNER_DETAIL>(app.ServerDatabase).Where(r => r.DSA_RANCHNAME == "R102").OrderBy(r => r.PARTNER_DETAILID).ToList();
                Assert.Equal(new[] { ("Acramite 50WS", 8m, 2m, "Kilogramos"), ("Entrust SC", 3m, 0.75m, "Litro") }, saved.Select(r => (r.PRODUCTCO, r.UNIT.Value, r.DOSE_PER_HECTARE.Value, r.METRICS2)));
                Assert.All(saved, r => Assert.Equal(("A1,B2", "Org", "Luis Mora"), (r.BLOQUES, r.LANDTYPE, r.OPERATOR_NAME)));
            }
        }

        [Fact]
        public void A_day_without_application_on_an_unlisted_ranch_is_saved_and_cancel_goes_back()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                app.Press("CreateApplicationCommand");
                // Cancel on an untouched form returns to the list without saving.
                app.Press("CancelCommand");
                Assert.IsType<ListApplicationView>(app.Page);

                app.Press("CreateApplicationCommand");
                app.Toggle("IsNotAnApplication", true);
                // Turning off the listed-ranch switch swaps the ranch picker for a free-text
                // identifier.
                app.Toggle("IsDSARanch", false);
                app.Type("AlternativeRanchIdentifier", "Huerta 7");
                // With no treatment, no products are needed, so the button reads Submit instead of
                // Add Product.
                Assert.Equal("Submit", app.Button("SubmitCommand").Text);
                app.Press("Submit");

                Assert.Equal("Record saved successfully", app.LastToast);
                // The list row shows the alternative-ranch caption in place of the ranch.
                Assert.Equal(new[] { "Alt Ranch :", "Huerta 7", "No Application :", "True" }, RowTexts(app, "ApplicationDetailList", 0).Take(4));
                var day = Assert.Single(app.Rows<FSA_PARTNER_DETAIL>(app.ServerDatabase), r => r.NOAPLICACION == true);
                // The record has no listed ranch name, marks the ranch as not available, is dated
                // today and has no product.
                Assert.Equal(("Huerta 7", (string)null, false, DateTime.Today, (string)null), (day.ALTERNATIVERANCHIDENTIFIER, day.DSA_RANCHNAME, day.ISRANCHAVAILABLE.Value, day.FECHA, day.PRODUCTCO));
            }
        }

        [Fact]
        public void A_pdf_report_request_for_picked_ranches_and_extra_addresses_is_saved_and_synced()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                app.Press("PDFReportCommand");
                // The report form starts with the user's own email address and a placeholder ranch
                // label.
                Assert.Equal(("grower1@example.com", "Select Ranch"), (app.Entry("Email").Text, app.Find<Label>("RanchLabelText").Text));

                app.Tap("RanchLabelText");
                // The row button ticks row 0. After the search, row 0 is the other ranch, so both
                // ranches end up ticked. Clearing the search shows both rows with the ticked '-'
                // text.
                PressInRow(app, "RanchEntityList", 0);
                Search(app, "RanchSearched", "102");
                PressInRow(app, "RanchEntityList", 0);
                Search(app, "RanchSearched", "");
                Assert.Equal(new[] { "-", "-" }, Enumerable.Range(0, 2).Select(i => RowButton(app, "RanchEntityList", i).Text));
                app.Press("SubmitCommand");
                // Submit joins the picked ranches with a comma and a space.
                Assert.Equal("R101, R102", app.Find<Label>("RanchLabelText").Text);
                app.Press("Add Email");
                // Two extra address rows are added: the first is filled and the second is deleted
                // with its row button.
                app.Press("Add Email");
                TypeInRow(app, "AdditionalEmails", 0, "boss@example.com");
                PressInRow(app, "AdditionalEmails", 1);
                app.Toggle("IsDateVisible", true);
                // Date picker 0 is the From date, set a week back. The To date stays at today.
                SetDate(app, 0, DateTime.Today.AddDays(-7));
                app.Press("Generate Report");

                Assert.Equal("PDF Report will be send to you via Email", app.LastToast);
                Assert.IsType<ListApplicationView>(app.Page);
                var request = Assert.Single(app.Rows<FSA_PDFREPORT>(app.ServerDatabase));
                // The addresses are joined with ';' and the deleted row adds nothing. The chosen
                // ranches and dates are stored as picked.
                Assert.Equal(("grower1@example.com;boss@example.com", "R101, R102", DateTime.Today.AddDays(-7), DateTime.Today), (request.EMAIL, request.RANCH, request.FROMDATE.Value, request.TODATE.Value));
                // The request is stored as not yet processed, with the user's id, name and
                // language.
                Assert.Equal((1, "grower1", 1, false), (request.USER_ID, request.USERNAME, request.LANGUAGE.Value, request.PROCESSED.Value));
            }
        }

        [Fact]
        public void An_error_is_stored_with_the_device_facts_reported_and_sent_with_the_next_sync()
        {
            using (var app = new FormsApp())
            {
                var reported = new List<Exception>();
                app.LogInAs("grower1");
                // The hook records every exception passed to the crash reporter. Returning null
                // adds no attachments.
                Crashes.GetErrorAttachments = report =>
                {
                    reported.Add(report.Exception);
                    return null;
                };
                // Changing the server-side password makes the next sync fail authentication.
                app.Execute(app.ServerDatabase, "UPDATE users SET password = 'Y2hhbmdlZA==' WHERE name = 'grower1'");

                app.Press("Sync");

                Assert.Equal("User authentication failed.", app.LastToast);
                // The sync failure is reported once, as the sync library's exception.
                Assert.IsType<Zumero.ZumeroException>(Assert.Single(reported));
                // The error is first stored in the user's local database with the failing method,
                // the user, the app build and the OS.
                var error = Assert.Single(app.Rows<FSA_ERRORTABLE>(app.UserDatabase("grower1")));
                Assert.Equal(("SyncCommandHandler", "grower1", "1", "Android"), (error.METHOD, error.USERID, error.BUILD_NUMBER, error.OS));
                Assert.EndsWith("ListApplicationViewModel.cs", error.CLASS);
                Assert.StartsWith("Zumero.ZumeroException: Authentication failed for user 'grower1'", error.MESSAGE);

                // Restoring the password lets the next sync succeed, and that sync uploads the
                // stored error row to the server.
                app.Execute(app.ServerDatabase, "UPDATE users SET password = 'Z3Jvd2VyMTIz' WHERE name = 'grower1'");
                app.Press("Sync");
                Assert.Equal("SyncCommandHandler", Assert.Single(app.Rows<FSA_ERRORTABLE>(app.ServerDatabase)).METHOD);
            }
        }

        [Fact]
        public void The_application_form_gives_one_message_at_a_time_in_the_order_of_its_fields()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                // A day without application needs only its ranch.
                app.Press("CreateApplicationCommand");
                // A no-application day checks only the ranch. With the listed-ranch switch on, it
                // asks for the ranch name, and with it off, for the alternative identifier.
                app.Toggle("IsNotAnApplication", true);
                app.Press("Submit");
                Assert.Equal("Please enter DSA Ranch name", app.LastToast);
                app.Toggle("IsDSARanch", false);
                app.Press("Submit");
                Assert.Equal("Please enter Alternative Ranch Identifier", app.LastToast);
                app.Toggle("IsDSARanch", true);
                app.Tap("SelectRanchText");
                app.Tap("R101");
                app.Press("Submit");
                // This saves a no-application day on today for this ranch, which the last step
                // below collides with.
                Assert.Equal("Record saved successfully", app.LastToast);

                app.Press("CreateApplicationCommand");
                app.Tap("SelectRanchText");
                app.Tap("R101");
                // Each step fixes one field and expects the next message. The order matters,
                // because a step passes only when every earlier field is already valid. For
                // blocks, the failing parts are listed after a new line, joined by commas: ' B2'
                // (with its space) and 'C' give ' B2,C', and the empty part after a trailing comma
                // gives nothing. '4.' for hectares is refused like an empty field. The default
                // start and end times count as end not after start.
                var steps = new (Action act, string message)[]
                {
                    (() => { }, "Please enter Block/Lot/Sector"),
                    (() => app.Type("Bloques", "A1, B2,C"), "Invalid blocks entered" + Environment.NewLine + " B2,C"),
                    (() => app.Type("Bloques", "A1,"), "Invalid blocks entered" + Environment.NewLine),
                    (() => app.Type("Bloques", "A1,B2"), "Enter hactare."),
                    (() => app.Type("Hectare", "4."), "Enter hactare."),
                    (() => app.Type("Hectare", "4"), "Please enter Method"),
                    (() => Pick(app, "SelectedMethodOfApplication", "Sistema de riego"), "Please enter Equipment Used"),
                    (() => app.Type("Macuinaria", "Goteo"), "Please enter Temperature"),
                    (() => app.Type("Temperature", "19"), "Please enter Weather"),
                    (() => Pick(app, "SelectedWeather", "Soleado"), "Please enter Finality"),
                    (() => Pick(app, "SelectedFinality", "Preventivo"), "Please enter Name of Technician"),
                    (() => app.Type("TechnicianName", "Ana Ruiz"), "Please enter Name of Applicator"),
                    (() => app.Type("OperatorName", "Luis Mora"), "End Time should be greater than the Start Time"),
                    (() => { SetDate(app, "StartDate", WeekStart.AddDays(1)); SetDate(app, "EndDate", WeekStart); }, "End Date should be equal or greater than the Start Date"),
                    (() => { SetDate(app, "StartDate", DateTime.Today); SetDate(app, "EndDate", DateTime.Today); SetTime(app, "StartTimeSpan", new TimeSpan(9, 0, 0)); SetTime(app, "EndTimeSpan", new TimeSpan(10, 0, 0)); },
                        "The Application already exists for the given ranch and date. Please choose a different date"),
                };
                // After each step, Add Product must show exactly that message and stay on the
                // create form.
                foreach (var (act, message) in steps)
                {
                    act();
                    app.Press("Add Product");
                    Assert.Equal(message, app.LastToast);
                    Assert.IsType<CreateApplicationView>(app.Page);
                }

                // On another ranch the same day takes the treatment.
                app.Tap("SelectRanchText");
                // Another ranch has nothing saved today, so the same form passes and opens the
                // product page.
                app.Tap("R102");
                app.Press("Add Product");
                Assert.IsType<AddProductView>(app.Page);
            }
        }

        [Fact]
        public void The_product_form_asks_for_its_fields_in_turn_and_offers_the_units_of_the_products_family()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                app.Press("CreateApplicationCommand");
                app.Tap("SelectRanchText");
                app.Tap("R101");
                FillApplication(app);
                app.Press("Add Product");
                // The last product applied is measured in pounds: every unit is offered.
                Assert.Equal(new[] { "Kilogramos", "Gramos", "Mililitros", "Litro" }, app.Find<Picker>("MeasureUnit2").ItemsSource.Cast<string>());
                app.Press("Cancel");
                Assert.IsType<ListProductView>(app.Page);
                // Cancelling the product form returns to an empty product list, which reports no
                // product available.
                Assert.False(app.ViewModel<ListProductViewModel>().IsProductAvailable);

                app.Press("Add");
                app.Press("Submit");
                Assert.Equal("Please enter Trade name", app.LastToast);
                app.Tap("TradeName");
                app.Tap("Movento 150 OD");
                // A liquid product offers only the liquid units.
                Assert.Equal(new[] { "Litro", "Mililitros" }, app.Find<Picker>("MeasureUnit2").ItemsSource.Cast<string>());
                // Empty text, '3.' and zero are all refused with the same message.
                foreach (var amount in new[] { "", "3.", "0" })
                {
                    app.Type("TotalAmount", amount);
                    app.Press("Submit");
                    Assert.Equal("Please enter Quantity Total Product", app.LastToast);
                }
                app.Type("TotalAmount", "3");
                app.Press("Submit");
                Assert.Equal("Please enter Measure Unit 2", app.LastToast);
                Pick(app, "MeasureUnit2", "Mililitros");
                app.Press("Submit");

                // The product is added with a dose of 3 / 4 = 0.75, and Measure Unit 1 set to the
                // unit picked for the total.
                Assert.Equal(("Movento 150 OD", "0.75", "Mililitros"), (Products(app).Single().TradeName, Products(app).Single().Dose, Products(app).Single().MeasureUnit1));
            }
        }

        [Fact]
        public void The_ranch_and_pesticide_pickers_search_their_lists_and_the_pesticides_are_those_allowed_on_the_ranch()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                app.Press("CreateApplicationCommand");
                app.Tap("SelectRanchText");
                Search(app, "RanchSearched", "r10");
                // The ranch search matches any part of the code regardless of case. 'r10' keeps
                // both ranches and '2' keeps one, while an empty search restores the whole list.
                Assert.Equal(new[] { "R101", "R102" }, app.List("RanchEntityList").ItemsSource.Cast<string>());
                Search(app, "RanchSearched", "2");
                Assert.Equal(new[] { "R102" }, app.List("RanchEntityList").ItemsSource.Cast<string>());
                Search(app, "RanchSearched", "");
                Assert.Equal(2, app.List("RanchEntityList").ItemsSource.Cast<string>().Count());
                app.Tap("R101");
                FillApplication(app);
                app.Press("Add Product");

                app.Tap("TradeName");
                // The pesticide list holds only those allowed on the picked ranch, in the order
                // shown. A search for part of the name narrows it.
                Assert.Equal(new[] { "Acramite 50WS", "Entrust SC", "Switch 62.5WG", "Movento 150 OD" }, PesticideNames(app));
                Search(app, "PesticideSearched", "SC");
                Assert.Equal(new[] { "Entrust SC" }, PesticideNames(app));
            }
        }

        [Fact]
        public void A_pdf_report_needs_a_picked_ranch_valid_addresses_that_fit_the_column_and_an_ordered_date_range()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                app.Press("PDFReportCommand");
                app.Tap("RanchLabelText");
                app.Press("SubmitCommand");
                // Submitting the ranch picker with nothing ticked is refused with a toast.
                Assert.Equal("No Ranch Selected", app.LastToast);
                app.Press("CancelCommand");
                // A ticked ranch that the search hides is still picked.
                app.Tap("RanchLabelText");
                PressInRow(app, "RanchEntityList", 0);
                Search(app, "RanchSearched", "102");
                app.Press("SubmitCommand");
                // The label joins only the ticked ranches, even though the search hid the ticked
                // one when Submit was pressed.
                Assert.Equal("R101", app.Find<Label>("RanchLabelText").Text);

                app.Type("Email", "");
                // An empty address disables the generate button outright rather than showing a
                // toast.
                Assert.False(app.Button("GenerateReportCommand").IsEnabled);
                // An address without a dotted domain is refused.
                app.Type("Email", "grower1@example");
                app.Press("Generate Report");
                Assert.Equal("Please provide a valid Email Address", app.LastToast);
                app.Type("Email", "grower1@example.com");
                app.Toggle("IsDateVisible", true);
                // Date picker 1 is the To date. Setting it to yesterday puts it before the From
                // date.
                SetDate(app, 1, DateTime.Today.AddDays(-1));
                app.Press("Generate Report");
                Assert.Equal("To Date should be greater than From Date", app.LastToast);
                // Hiding the dates skips the date check.
                app.Toggle("IsDateVisible", false);
                app.Press("Add Email");
                // An extra address is checked the same way as the main one.
                TypeInRow(app, "AdditionalEmails", 0, "boss at example.com");
                app.Press("Generate Report");
                Assert.Equal("Please provide a valid Email Address", app.LastToast);
                // 40 more addresses do not fit the 2000 characters the server keeps.
                for (var i = 0; i < 40; i++)
                {
                    if (i > 0)
                        app.Press("Add Email");
                    // The first extra row is already there, so a row is added only from the second
                    // address on. Each address is 60 characters, so 40 of them already make 2400,
                    // past the 2000 the server keeps.
                    TypeInRow(app, "AdditionalEmails", i, $"field.inspector.number.{i:00}@berry-growers-of-michoacan.example");
                }
                app.Press("Generate Report");
                Assert.Equal("Can't insert these many email addresses.", app.LastToast);
                // Every refusal above leaves no request stored locally, so nothing would be
                // synced.
                Assert.Empty(app.Rows<FSA_PDFREPORT>(app.UserDatabase("grower1")));

                // Opened again, the form starts over: a blank extra row is left out, hidden dates are not sent.
                Back(app);
                app.Press("PDFReportCommand");
                app.Press("Add Email");
                app.Press("Generate Report");
                // A blank extra row is left out of the addresses, and with no ranch ticked and
                // dates hidden, those columns stay null.
                var request = Assert.Single(app.Rows<FSA_PDFREPORT>(app.UserDatabase("grower1")));
                Assert.Equal(("grower1@example.com", (string)null, (DateTime?)null, (DateTime?)null), (request.EMAIL, request.RANCH, request.FROMDATE, request.TODATE));
            }
        }

        /// <summary>Fills the treatment fields of the create form (the ranch is picked by the caller).</summary>
        static void FillApplication(FormsApp app)
        {
            app.Type("Bloques", "A1,B2");
            app.Type("Hectare", "4");
            Pick(app, "SelectedMethodOfApplication", "Tractor con aspersora");
            app.Type("Macuinaria", "Tractor 5");
            app.Type("Temperature", "21");
            Pick(app, "SelectedWeather", "Nublado");
            Pick(app, "SelectedFinality", "Curativo");
            app.Type("TechnicianName", "Ana Ruiz");
            app.Type("OperatorName", "Luis Mora");
            // These times, 7:00 to 8:30, are the ones the saved records are later checked against.
            SetTime(app, "StartTimeSpan", new TimeSpan(7, 0, 0));
            SetTime(app, "EndTimeSpan", new TimeSpan(8, 30, 0));
        }

        /// <summary>Adds a product from the product list's toolbar: trade name, amount and litres.</summary>
        static void AddProduct(FormsApp app, string tradeName, string amount)
        {
            app.Press("Add");
            app.Tap("TradeName");
            app.Tap(tradeName);
            app.Type("TotalAmount", amount);
            Pick(app, "MeasureUnit2", "Litro");
            app.Press("Submit");
        }

        /// <summary>
        /// Reads the product entities bound to the product list, not the row views.
        /// </summary>
        static List<ProductEntity> Products(FormsApp app) => app.List("ProductList").ItemsSource.Cast<ProductEntity>().ToList();

        static IEnumerable<string> PesticideNames(FormsApp app) => app.List("Pesticides").ItemsSource.Cast<PesticideEntity>().Select(p => p.PesticideName);

        /// <summary>
        /// Finds the picker by its binding name and sets the item on the headless UI thread, so the
        /// binding pushes it to the view model.
        /// </summary>
        static void Pick(FormsApp app, string binding, string item)
        {
            var picker = app.Find<Picker>(binding);
            HeadlessPlatform.Run(() => picker.SelectedItem = item);
        }

        /// <summary>
        /// Sets a time picker the same way, by binding name on the UI thread.
        /// </summary>
        static void SetTime(FormsApp app, string binding, TimeSpan time)
        {
            var picker = app.Find<TimePicker>(binding);
            HeadlessPlatform.Run(() => picker.Time = time);
        }

        /// <summary>
        /// Sets a date picker found by name or binding on the UI thread.
        /// </summary>
        static void SetDate(FormsApp app, string nameOrBinding, DateTime date)
        {
            var picker = app.Find<DatePicker>(nameOrBinding);
            HeadlessPlatform.Run(() => picker.Date = date);
        }

        /// <summary>Sets the date picker at that place on the page (the PDF report's from and to dates have no name).</summary>
        static void SetDate(FormsApp app, int index, DateTime date)
        {
            // The index counts date pickers in page element order: the From date is 0 and the To
            // date is 1.
            var picker = Program.Elements().OfType<DatePicker>().ElementAt(index);
            HeadlessPlatform.Run(() => picker.Date = date);
        }

        /// <summary>Presses Back.</summary>
        static void Back(FormsApp app) => HeadlessPlatform.Run(() => app.App.MainPage.Navigation.PopAsync());

        /// <summary>
        /// Setting the search bar's text runs the same filtering as typing would.
        /// </summary>
        static void Search(FormsApp app, string binding, string text)
        {
            var searchBar = app.Find<SearchBar>(binding);
            HeadlessPlatform.Run(() => searchBar.Text = text);
        }

        /// <summary>
        /// Types into the first Entry found in the row's element tree.
        /// </summary>
        static void TypeInRow(FormsApp app, string list, int index, string text)
        {
            var entry = RowViews(app.List(list), index).OfType<Entry>().First();
            HeadlessPlatform.Run(() => entry.Text = text);
        }

        /// <summary>
        /// Takes the first Button found in the row's element tree.
        /// </summary>
        static Button RowButton(FormsApp app, string list, int index) => RowViews(app.List(list), index).OfType<Button>().First();

        /// <summary>Presses the button of the list's row at index (delete, select), and waits for its command.</summary>
        static void PressInRow(FormsApp app, string list, int index)
        {
            var button = RowButton(app, list, index);
            // ExecuteAsync is called instead of Execute, so that Run has the command's task to
            // wait on before the test goes on.
            HeadlessPlatform.Run(() => ((AsyncRelayCommand)button.Command).ExecuteAsync(button.CommandParameter));
        }

        /// <summary>The texts the list's row at index shows.</summary>
        static List<string> RowTexts(FormsApp app, string list, int index) => HeadlessPlatform.Run(() =>
            RowViews(app.List(list), index).OfType<Label>().Where(label => IsShown(label) && !string.IsNullOrEmpty(label.Text)).Select(label => label.Text).ToList());

        /// <summary>
        /// Collects the row's cell view and all of its descendants, level by level. The list grows
        /// while the loop runs, and the count is read again on each pass, so children added later
        /// are visited too.
        /// </summary>
        static List<Element> RowViews(ListView list, int index) => HeadlessPlatform.Run(() =>
        {
            var views = new List<Element> { ((ViewCell)list.TemplatedItems[index]).View };
            for (var i = 0; i < views.Count; i++)
                views.AddRange(((IElementController)views[i]).LogicalChildren);
            return views;
        });

        /// <summary>The texts of the labels the page shows (hidden rows left out).</summary>
        static List<string> VisibleTexts(FormsApp app) => HeadlessPlatform.Run(() =>
            Program.Elements().OfType<Label>().Where(IsShown).Select(label => label.Text).ToList());

        /// <summary>
        /// An element counts as shown only if it and every VisualElement above it are visible. The
        /// walk stops at the first parent that is not a VisualElement, or at null.
        /// </summary>
        static bool IsShown(VisualElement element) =>
            element.IsVisible && !(element.Parent is VisualElement parent && !IsShown(parent));
    }
}

/*
 * Runs the inspection jobs end to end on a headless Forms app. Each test opens a new FormsApp,
 * signs in, and presses commands, taps and types on controls found by name. It then checks the
 * navigation log in Shown, the toasts, the view models and the rows in the device's user database
 * and the server database. Inspections recorded elsewhere are written into the server database
 * with raw SQL and reach the device only after SyncCommand. The barcode scanner, permissions and
 * media plugins are process-wide, so a test sets what they return and restores them in finally.
 */
using System;
using System.Linq;
using FoodSafety.Models;
using FoodSafety.Start;
using FoodSafety.ViewModels;
using FoodSafety.Views;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;
using ZXing.Mobile;

namespace FoodSafety.Tests.Forms
{
    /// <summary>
    /// The Forms app's inspection jobs, run from the start as an inspector does: the list, create,
    /// view and edit, save, previous and next, the next-level popup, cancel, the pickers, the
    /// barcode scan and the photo.
    /// </summary>
    public class InspectionJobsTests
    {
        /// <summary>
        /// Toast text after every successful save; tests compare it with LastToast.
        /// </summary>
        const string Saved = "Record saved successfully";

        [Fact]
        public void A_supervisor_opens_the_inspection_list_from_the_toolbar_and_sees_only_own_inspections()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("supervisor1");
                // ListOfInspectionCommand is the toolbar item. Each navigation is logged with its
                // kind, the page title and the view type.
                app.Press("ListOfInspectionCommand");

                Assert.Equal("[page pushed] List of Inspections (ListInspectionView)", app.Shown.Last());
                // The list page tells when the last sync ran, here earlier the same day.
                Assert.StartsWith("Last synced today at ", app.ViewModel<ListInspectionViewModel>().LastSyncTime);
                // One listed row against two stored rows below: the list is limited to the
                // signed-in user.
                var row = Assert.Single(Rows(app));
                Assert.Equal(("R101", "B4", "5", "2", "Powdery mildew", "3/8/2024 11:30 AM"),
                    (row.Ranch, row.Valve, row.SamplePoint, row.Quantity, row.PlagaOrDisease, row.InspectionDateTime));
                // inspector1's inspection reached this device too, but is not the supervisor's.
                Assert.Equal(2, app.Rows<FSA_INSPECTION_RECORDS>(app.UserDatabase("supervisor1")).Count);
            }
        }

        [Fact]
        public void Create_opens_an_editable_inspection_of_today_and_saves_it_on_a_ranch_typed_in()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");

                Assert.Equal("[page pushed] Create Inspection Detail (CreateInspectionView)", app.Shown.Last());
                var form = app.ViewModel<CreateInspectionViewModel>().InspectionDetail;
                // A new form is dated today, set to a listed ranch and editable. Its submit button
                // is visible through every parent.
                Assert.Equal((DateTime.Today, true, true), (form.InspectionDate, form.IsDSARanch, form.IsEditable));
                Assert.True(Shows(app.Button("SubmitCommand")));

                // With IsDSARanch off the typed AltRanch is the ranch. Fill is given null, so it
                // does not open the ranch picker.
                app.Toggle("IsDSARanch", false);
                app.Type("AltRanch", "Lote 7");
                Fill(app, null, "A1", "3", "Western flower thrips", "6");
                app.Press("Submit");

                Assert.Equal(Saved, app.LastToast);
                // The save reaches the server database directly.
                var row = Assert.Single(app.Rows<FSA_INSPECTION_RECORDS>(app.ServerDatabase), r => r.VALVE == "A1");
                // A typed ranch is stored in ALTERNATIVE_RANCH, with DSARANCH null and
                // ISRANCHAVAILABLE false. The typed sample point and quantity land as the numbers
                // 3 and 6.
                Assert.Equal(("Lote 7", null, false, "A1", 3, 6, DateTime.Today), (row.ALTERNATIVE_RANCH, row.DSARANCH, row.ISRANCHAVAILABLE, row.VALVE, row.SAMPLING_POINT, row.QUANTITY_OR_VALUE, row.INSPECTIONDATE?.Date));
            }
        }

        [Fact]
        public void An_inspection_opens_when_tapped_an_old_one_read_only_and_an_edit_of_this_week_updates_its_row()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                // Dated today, so it lists first, ahead of the older V1 row.
                var id = AddServerInspection(app, "R202", "C3", DateTime.Today.AddHours(8), photo: new byte[] { 1, 2, 3 });
                // The row exists only on the server until this sync copies it to the device.
                app.Press("SyncCommand");

                // Older than a week: shown, not editable.
                app.TapRow("InspectionList", 1);
                Assert.Equal("[page pushed] Edit Inspection Detail (CreateInspectionView)", app.Shown.Last());
                Assert.Equal("V1", app.Entry("Valve").Text);
                Assert.False(app.Entry("Valve").IsEnabled);
                // Shows walks up the parents, so a button inside any hidden container counts as
                // not shown.
                Assert.False(Shows(app.Button("SubmitCommand")));
                // On a read-only form, tapping Ranch opens no picker and the page stays;
                // Program.Act("back") returns to the list.
                app.Tap("Ranch");
                Assert.IsType<CreateInspectionView>(app.Page);
                Program.Act("back");

                app.TapRow("InspectionList", 0);
                Assert.Equal("C3", app.Entry("Valve").Text);
                app.Type("Quantity", "11");
                app.Press("Submit");

                Assert.Equal(Saved, app.LastToast);
                // The edit lands on the server row whose id AddServerInspection returned, and the
                // signed-in user becomes LAST_UPDATED_BY.
                var row = app.Rows<FSA_INSPECTION_RECORDS>(app.ServerDatabase).Single(r => r.ID == id);
                Assert.Equal((11, "R202", "inspector1"), (row.QUANTITY_OR_VALUE, row.DSARANCH, row.LAST_UPDATED_BY));
                // The photo taken when it was recorded stays with it.
                Assert.Equal(new byte[] { 1, 2, 3 }, row.PHOTO);
            }
        }

        [Fact]
        public void Saving_writes_the_row_syncs_it_and_opens_the_popup_and_the_same_inspection_again_is_refused()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");
                Fill(app, "R202", "B2", "4", "Gray mold", "3");
                app.Type("Hoop", "2");
                app.Press("Submit");

                Assert.Equal(Saved, app.LastToast);
                // After a save, the next-level popup becomes the current page.
                Assert.IsType<InspectionPopupView>(app.Page);
                var local = app.Rows<FSA_INSPECTION_RECORDS>(app.UserDatabase("inspector1")).Single(r => r.VALVE == "B2");
                // The device row and the server row share one ID, so the local row is found on the
                // server by it.
                var server = app.Rows<FSA_INSPECTION_RECORDS>(app.ServerDatabase).Single(r => r.ID == local.ID);
                Assert.Equal(("R202", 2, 4, "Gray mold", 3, "inspector1"), (server.DSARANCH, server.HOOP, server.SAMPLING_POINT, server.PLAGUE_DISEASE_OR_CONDITION, server.QUANTITY_OR_VALUE, server.CREATED_BY));

                // The next level is a plague on the same spot: the same plague again is a duplicate.
                app.Tap("Plague");
                app.Tap("PlagaOrDisease");
                app.Tap("Gray mold");
                app.Type("Quantity", "5");
                app.Press("Submit");

                // The refusal leaves the form open and adds no second B2 row on the device.
                Assert.Equal("Inspection already exists.", app.LastToast);
                Assert.IsType<CreateInspectionView>(app.Page);
                Assert.Single(app.Rows<FSA_INSPECTION_RECORDS>(app.UserDatabase("inspector1")), r => r.VALVE == "B2");
            }
        }

        [Fact]
        public void Previous_and_next_step_through_the_listed_inspections_and_say_when_there_are_no_more()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                AddServerInspection(app, "R202", "C3", DateTime.Today.AddHours(8));
                app.Press("SyncCommand");
                // Row 0 is the newest listed inspection, C3, so nothing lies before it.
                app.TapRow("InspectionList", 0);

                app.Press("Previous Inspection");
                // At the start of the list, Previous only toasts, and the form keeps C3.
                Assert.Equal(("No record found.", "C3"), (app.LastToast, app.Entry("Valve").Text));

                app.Press("Next Inspection");
                // Next opens the older V1 on R201, read-only as in the tap test.
                Assert.Equal(("V1", "R201"), (app.Entry("Valve").Text, app.ViewModel<CreateInspectionViewModel>().InspectionDetail.Ranch));
                Assert.False(app.Entry("Valve").IsEnabled);

                // LastToast alone would still show the earlier "No record found.", so the count
                // proves that Next at the end raised a new toast.
                var toasts = app.Toasts.Count();
                app.Press("Next Inspection");
                Assert.Equal((toasts + 1, "No record found."), (app.Toasts.Count(), app.LastToast));
                // Previous walks back from V1 to C3, so the two commands move in opposite
                // directions over the same list.
                app.Press("Previous Inspection");
                Assert.Equal("C3", app.Entry("Valve").Text);
            }
        }

        [Fact]
        public void The_popup_after_a_save_starts_the_chosen_level_with_the_levels_above_filled_or_cancels_to_the_list()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");
                Fill(app, "R201", "D4", "7", "Powdery mildew", "1");
                app.Type("Hoop", "5");
                app.Press("Submit");

                var popup = app.ViewModel<InspectionPopupViewModel>();
                // The levels run from the narrowest, Plague, to the widest, Valve.
                Assert.Equal(new[] { "Plague", "Sampled Leaf", "Sampling Point", "Hoop", "Valve" }, popup.MethodTypeList);
                // Picking Sampling Point starts a new form that keeps ranch, valve and hoop from
                // the saved one and clears sample point and plague.
                app.Tap("Sampling Point");

                var next = app.ViewModel<CreateInspectionViewModel>().InspectionDetail;
                Assert.Equal(("Create Inspection Detail", "R201", "D4", "5", null, null), (app.Page.Title, next.Ranch, next.Valve, next.Hoop, next.SamplePoint, next.PlagaOrDisease));
                // The entry on screen shows the carried valve, not only the view model.
                Assert.Equal("D4", app.Entry("Valve").Text);

                app.Type("SamplePoint", "8");
                app.Tap("PlagaOrDisease");
                app.Tap("Powdery mildew");
                app.Type("Quantity", "2");
                app.Press("Submit");
                // Cancel on the popup after this second save goes back to the list instead of
                // starting a level.
                app.Press("Cancel");

                Assert.Equal("[page back to] List of Inspections (ListInspectionView)", app.Shown.Last());
                // The two new rows, with sample points 7 and 8, list ahead of the row listed
                // before, and both D4 rows reached the server.
                Assert.Equal(new[] { "7", "8", "2" }, Rows(app).Select(r => r.SamplePoint));
                Assert.Equal(2, app.Rows<FSA_INSPECTION_RECORDS>(app.ServerDatabase).Count(r => r.VALVE == "D4"));
            }
        }

        [Fact]
        public void Cancel_leaves_the_form_without_saving_and_shows_the_list_again()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");
                Fill(app, "R201", "E5", "1", "Gray mold", "4");

                // Cancel on a filled form stores nothing, on the device or in the list.
                app.Press("Cancel");

                Assert.Equal("[page back to] List of Inspections (ListInspectionView)", app.Shown.Last());
                Assert.Single(Rows(app));
                Assert.DoesNotContain(app.Rows<FSA_INSPECTION_RECORDS>(app.UserDatabase("inspector1")), r => r.VALVE == "E5");
            }
        }

        [Fact]
        public void The_sampled_leaf_is_picked_from_its_list_with_search()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");

                app.Tap("SampledLeaf");
                // Tapping the SampledLeaf label pushes the leaf picker, which lists three leaves.
                Assert.Equal("[page pushed] List of Sample Leaves (SampleLeafView)", app.Shown.Last());
                Assert.Equal(new[] { "Young leaf", "Middle leaf", "Old leaf" }, app.ViewModel<SampleLeafViewModel>().SampleLeaf);
                // Search sets the bar's text; "mid" leaves only Middle leaf.
                Search(app, "SampleLeafSearched", "mid");
                Assert.Equal(new[] { "Middle leaf" }, app.ViewModel<SampleLeafViewModel>().SampleLeaf);
                // Tapping an item pops the picker and writes the choice into the form's label.
                app.Tap("Middle leaf");

                Assert.Equal("[page back to] Create Inspection Detail (CreateInspectionView)", app.Shown.Last());
                Assert.Equal("Middle leaf", app.Find<Label>("SampledLeaf").Text);
            }
        }

        [Fact]
        public void The_plague_or_disease_is_picked_from_its_list_with_search()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");

                app.Tap("PlagaOrDisease");
                Assert.Equal("[page pushed] List of Plague or Disease (PlagueOrDiseaseView)", app.Shown.Last());
                // Four plagues or diseases are listed before any search.
                Assert.Equal(4, app.ViewModel<PlagueOrDiseaseViewModel>().PlagueDisease.Count);
                // Upper-case THRIPS still finds Western flower thrips, so the search ignores case.
                Search(app, "PlagueSearched", "THRIPS");
                Assert.Equal(new[] { "Western flower thrips" }, app.ViewModel<PlagueOrDiseaseViewModel>().PlagueDisease);
                app.Tap("Western flower thrips");

                Assert.Equal("[page back to] Create Inspection Detail (CreateInspectionView)", app.Shown.Last());
                Assert.Equal("Western flower thrips", app.Find<Label>("PlagaOrDisease").Text);
            }
        }

        [Fact]
        public void A_scanned_plague_barcode_fills_the_plague_and_an_unknown_code_says_it_is_invalid()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");

                // Present sets what the next scan returns; the form shows Gray mold, the listed
                // name matched to this code.
                MobileBarcodeScanner.Present("Botrytis cinerea.0425");
                app.Press("ScanBarcodeCommand");
                Assert.Equal("Gray mold", app.Find<Label>("PlagaOrDisease").Text);

                MobileBarcodeScanner.Present("Aphis gossypii.0425");
                app.Press("ScanBarcodeCommand");
                // A code with no match only toasts and keeps the plague already picked.
                Assert.Equal(("Invalid barcode.", "Gray mold"), (app.LastToast, app.Find<Label>("PlagaOrDisease").Text));
            }
        }

        [Fact]
        public void A_photo_is_taken_once_the_camera_may_be_used_and_is_saved_with_the_inspection()
        {
            // Permissions are static for the process, so the denial is undone in finally even when
            // an assert fails.
            var permissions = (PermissionsImplementation)CrossPermissions.Current;
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");
                Fill(app, "R201", "F6", "2", "Gray mold", "1");
                try
                {
                    permissions.SetStatus(Permission.Camera, PermissionStatus.Denied);
                    app.Press("TakePhotoCommand");
                    // A denied camera ends in this toast and leaves no photo on the form.
                    Assert.Equal("Oops, something went wrong!! Might be camera permission or user cancellation.", app.LastToast);
                    Assert.Null(app.ViewModel<CreateInspectionViewModel>().InspectionDetail.Photo);
                }
                finally
                {
                    permissions.SetStatus(Permission.Camera, PermissionStatus.Granted);
                }

                // With the camera granted, the photo is taken and kept on the form for the save.
                app.Press("TakePhotoCommand");
                app.Press("Submit");

                Assert.Equal(Saved, app.LastToast);
                var photo = app.Rows<FSA_INSPECTION_RECORDS>(app.ServerDatabase).Single(r => r.VALVE == "F6").PHOTO;
                // The taken picture is the only file in DataFolder/Pictures/Inspection, and the
                // server row's PHOTO holds exactly its bytes.
                var taken = System.IO.Directory.GetFiles(System.IO.Path.Combine(app.DataFolder, "Pictures", "Inspection")).Single();
                Assert.Equal(System.IO.File.ReadAllBytes(taken), photo);
            }
        }

        // Branches the jobs rest on.

        [Fact]
        public void Save_names_the_first_missing_or_wrong_field_in_the_forms_order()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");
                // Each step fixes what the previous Submit named, so the next Submit must name the
                // next field. The order of this array is the order in which the save checks
                // fields.
                var steps = new (Action Do, string Message)[]
                {
                    (() => { }, "Please enter DSA Ranch name"),
                    (() => app.Toggle("IsDSARanch", false), "Please enter Alternative Ranch Identifier"),
                    (() => app.Type("AltRanch", "Lote 9"), "Please enter the valve number."),
                    (() => app.Type("Valve", "A"), "The valve number is invalid, it must be two characters long."),
                    (() => app.Type("Valve", "A-"), "The valve has invalid characters."),
                    (() => app.Type("Valve", "a9"), "Please enter the sampling point number."),
                    (() => app.Type("SamplePoint", "2"), "Please enter the plague, disease or condition."),
                    (() => { app.Tap("PlagaOrDisease"); app.Tap("Gray mold"); }, "Please enter the quantity or value.")
                };
                // Worked case for the valve: "A" has one character and fails the length rule, "A-"
                // has two but one invalid character, and "a9" passes, so lower case is accepted.
                foreach (var step in steps)
                {
                    step.Do();
                    app.Press("Submit");
                    Assert.Equal(step.Message, app.LastToast);
                }

                // Every Submit was refused, so the form is still open and nothing with Lote 9 was
                // stored.
                Assert.IsType<CreateInspectionView>(app.Page);
                Assert.DoesNotContain(app.Rows<FSA_INSPECTION_RECORDS>(app.UserDatabase("inspector1")), r => r.ALTERNATIVE_RANCH == "Lote 9");
            }
        }

        [Fact]
        public void Only_the_same_spot_on_the_same_ranch_and_day_is_a_duplicate()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                // The stored G7 inspection is on R201 today, the same spot the loop saves on other
                // ranches.
                AddServerInspection(app, "R201", "G7", DateTime.Today.AddHours(7));
                app.Press("SyncCommand");

                // The same spot on the other ranch, then on ranches typed in.
                foreach (var (ranch, expected) in new[] { ("R202", Saved), ("Lote 1", Saved), ("Lote 2", Saved), ("Lote 1", "Inspection already exists.") })
                {
                    app.Press("CreateInspectionCommand");
                    // Here ranches starting with R are the listed ones; the rest are typed into
                    // AltRanch.
                    var listed = ranch.StartsWith("R");
                    if (!listed)
                    {
                        app.Toggle("IsDSARanch", false);
                        app.Type("AltRanch", ranch);
                    }

                    Fill(app, listed ? ranch : null, "G7", "1", "Gray mold", "2");
                    app.Press("Submit");
                    // R202, Lote 1 and Lote 2 each differ in ranch from every stored row, so they
                    // save. The second Lote 1 matches the first one in ranch, valve and day and is
                    // refused.
                    Assert.Equal(expected, app.LastToast);
                    // Cancel leaves either the popup or the refused form, so each pass starts from
                    // the list.
                    app.Press("Cancel");
                }

                // Four G7 rows: the stored one and three saves, with none from the refusal.
                Assert.Equal(4, app.Rows<FSA_INSPECTION_RECORDS>(app.ServerDatabase).Count(r => r.VALVE == "G7"));
            }
        }

        [Fact]
        public void The_picker_search_ignores_case_finds_words_inside_names_and_widens_again_when_cleared()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");
                app.Tap("PlagaOrDisease");
                var picker = app.ViewModel<PlagueOrDiseaseViewModel>();

                // MILD matches inside Powdery mildew regardless of case.
                Search(app, "PlagueSearched", "MILD");
                Assert.Equal(new[] { "Powdery mildew" }, picker.PlagueDisease);
                // The whole search text must appear in a name, so "mildews" finds nothing.
                Search(app, "PlagueSearched", "mildews");
                Assert.Empty(picker.PlagueDisease);
                // Clearing the bar restores all four in their first order, and the ListView's
                // ItemsSource holds the same four rather than an old filter.
                Search(app, "PlagueSearched", "");
                Assert.Equal(new[] { "Two-spotted spider mite", "Western flower thrips", "Gray mold", "Powdery mildew" }, picker.PlagueDisease);
                Assert.Equal(4, app.List("PlagueDisease").ItemsSource.Cast<string>().Count());
            }
        }

        [Fact]
        public void In_Spanish_the_pickers_the_scan_and_the_popup_levels_use_the_Spanish_names()
        {
            using (var app = new FormsApp())
            {
                // Español is chosen on the start page before signing in, and the form title is
                // then Spanish.
                app.Tap("Español");
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");
                Assert.Equal("Registrar Monitoreo", app.Page.Title);

                app.Tap("SampledLeaf");
                Assert.Equal(new[] { "Hoja joven", "Hoja media", "Hoja vieja" }, app.ViewModel<SampleLeafViewModel>().SampleLeaf);
                app.Tap("Hoja vieja");
                // A scan made in Spanish gives the Spanish plague name.
                MobileBarcodeScanner.Present("Podosphaera aphanis.3");
                app.Press("ScanBarcodeCommand");
                Assert.Equal("Cenicilla", app.Find<Label>("PlagaOrDisease").Text);
                // Plague is null, so Fill keeps the scanned one.
                Fill(app, "R202", "H8", "6", null, "2");
                app.Type("Hoop", "4");
                app.Press("SubmitCommand");

                // The popup levels keep the English order, with Spanish names.
                Assert.Equal(new[] { "Plaga", "Hoja Muestreada", "Punto de Muestreo", "Tunnel", "Válvula / Llave" }, app.ViewModel<InspectionPopupViewModel>().MethodTypeList);
                app.Tap("Plaga");
                var next = app.ViewModel<CreateInspectionViewModel>().InspectionDetail;
                // The Plague level carries valve, hoop, sample point and sampled leaf and clears
                // only the plague.
                Assert.Equal(("H8", "4", "6", "Hoja vieja", null), (next.Valve, next.Hoop, next.SamplePoint, next.SampledLeaf, next.PlagaOrDisease));
                // The server stores the plague name as shown in Spanish.
                Assert.Equal("Cenicilla", app.Rows<FSA_INSPECTION_RECORDS>(app.ServerDatabase).Single(r => r.VALVE == "H8").PLAGUE_DISEASE_OR_CONDITION);
            }
        }

        [Fact]
        public void Closing_the_scanner_or_the_camera_leaves_the_form_as_it_was_and_a_phone_without_camera_says_so()
        {
            var camera = (MediaImplementation)CrossMedia.Current;
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                app.Press("CreateInspectionCommand");
                var form = app.ViewModel<CreateInspectionViewModel>().InspectionDetail;
                app.Press("TakePhotoCommand");
                // The first press takes a photo, and its bytes are the reference for the later
                // checks.
                var photo = Assert.IsType<byte[]>(form.Photo);
                var toasts = app.Toasts.Count();

                // The scan closes without a code: no toast, and the plague stays empty.
                app.Press("ScanBarcodeCommand");
                // CancelNextPhoto makes the next photo come back cancelled, and the earlier photo
                // stays.
                camera.CancelNextPhoto = true;
                app.Press("TakePhotoCommand");
                Assert.Equal((toasts, photo, null), (app.Toasts.Count(), form.Photo, form.PlagaOrDisease));

                try
                {
                    // With HasCamera false, the command toasts "Photo not supported" and keeps the
                    // old photo; finally restores the camera for later tests.
                    camera.HasCamera = false;
                    app.Press("TakePhotoCommand");
                    Assert.Equal(("Photo not supported", photo), (app.LastToast, form.Photo));
                }
                finally
                {
                    camera.HasCamera = true;
                }
            }
        }

        /// <summary>Fills the form as the user does: the pickers for ranch and plague, the entries for the rest.</summary>
        static void Fill(FormsApp app, string ranch, string valve, string samplePoint, string plague, string quantity)
        {
            // Ranch and plague are set by opening their pickers and tapping an item. Null skips a
            // picker and keeps what the form holds.
            if (ranch != null)
            {
                app.Tap("Ranch");
                app.Tap(ranch);
            }

            app.Type("Valve", valve);
            app.Type("SamplePoint", samplePoint);
            if (plague != null)
            {
                app.Tap("PlagaOrDisease");
                app.Tap(plague);
            }

            app.Type("Quantity", quantity);
        }

        /// <summary>True when the view and every view holding it are visible.</summary>
        static bool Shows(Element element) =>
            element == null || element is Page || (element as VisualElement)?.IsVisible != false && Shows(element.Parent);

        /// <summary>
        /// Finds the named search bar and sets its text on the headless platform's loop, as typing
        /// on a device would, so the picker's filtering runs.
        /// </summary>
        static void Search(FormsApp app, string searchBar, string text)
        {
            var bar = app.Find<SearchBar>(searchBar);
            HeadlessPlatform.Run(() => bar.Text = text);
        }

        /// <summary>
        /// Reads the list as bound to its view, not the database, so it gives what the inspector
        /// sees.
        /// </summary>
        static Entities.InspectionEntity[] Rows(FormsApp app) =>
            app.List("InspectionList").ItemsSource.Cast<Entities.InspectionEntity>().ToArray();

        /// <summary>An inspection recorded by inspector1 on another device, already on the server; returns its id.</summary>
        static int AddServerInspection(FormsApp app, string ranch, string valve, DateTime when, byte[] photo = null)
        {
            // One timestamp fills the inspection, creation and update dates, formatted by the
            // entity's own converter so the app reads it back. Hoop and sampled leaf are NULL, and
            // the other values are fixed.
            app.Execute(app.ServerDatabase, "INSERT INTO FSA_INSPECTION_RECORDS (DSARANCH, INSPECTIONDATE, VALVE, HOOP, SAMPLING_POINT, SAMPLED_LEAF, PLAGUE_DISEASE_OR_CONDITION, QUANTITY_OR_VALUE, TOTAL_SAMPLE_COUNT, PHOTO, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATED_DATE, ISRANCHAVAILABLE) VALUES (?, ?, ?, NULL, 1, NULL, 'Gray mold', 2, 10, ?, 'inspector1', ?, 'inspector1', ?, 1)",
                ranch, FSA_INSPECTION_RECORDS.INSPECTIONDATE_ConvertToString(when), valve, photo, FSA_INSPECTION_RECORDS.INSPECTIONDATE_ConvertToString(when), FSA_INSPECTION_RECORDS.INSPECTIONDATE_ConvertToString(when));
            // max(ID) is the row just inserted, as the tests write nothing else to the server
            // database in between.
            return (int)app.Count(app.ServerDatabase, "SELECT max(ID) FROM FSA_INSPECTION_RECORDS");
        }
    }
}

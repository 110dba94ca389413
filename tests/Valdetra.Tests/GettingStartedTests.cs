/*
 * Tests the getting-started wizard against real files in a Valdetra folder of the working folder.
 * Each test starts and ends with that folder removed, and WriteListing fills it with a StartScreen
 * listing and two empty project files under Examples\Roads. One test runs the view model's
 * commands and checks Result and the close callback. One feeds GetList a mix of valid and broken
 * listing lines. One checks that OpenPdfForFile launches only a PDF named after the project that
 * sits beside it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Valdetra.GettingStarted;
using Valdetra.GettingStarted.Data;
using Valdetra.GettingStarted.ViewModels;
using Xunit;

namespace Valdetra.Tests
{
    /// <summary>
    /// The StartScreen listing is looked up under CommonDocuments\Valdetra, and Mono gives
    /// CommonDocuments as "", so the listing lives in a Valdetra folder of the working folder.
    /// </summary>
    public class GettingStartedTests : IDisposable
    {
        private const string Root = "Valdetra";

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test and a listing
        /// left by an earlier run cannot change what GetList finds.
        /// </summary>
        public GettingStartedTests()
        {
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
        }

        public void Dispose()
        {
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
        }

        /// <summary>
        /// Both Demo.prj and Pit.prj exist, so listing lines naming them pass the existence check,
        /// while any other project name, such as Missing.prj, points at no file.
        /// </summary>
        private static void WriteListing(params string[] lines)
        {
            Directory.CreateDirectory(Path.Combine(Root, "Examples", "Roads"));
            File.WriteAllText(Path.Combine(Root, "Examples", "Roads", "Demo.prj"), "");
            File.WriteAllText(Path.Combine(Root, "Examples", "Roads", "Pit.prj"), "");
            File.WriteAllLines(Path.Combine(Root, "Examples", "StartScreen"), lines);
        }

        [Fact]
        public void ChoosingAnExampleOpensItsProjectAndClosingDoesNothing()
        {
            // The first line is skipped as a header, and module 2 has to match
            // WizardModule.Terrain for Assert.Single below to find exactly this entry.
            WriteListing("Module\tFolder\tName\tTitle\tDescription", "2\tRoads\tDemo.prj\tDemo road\tA short road");
            int closed = 0;
            // The callback counts closes, so the asserts show each command closes the wizard
            // exactly once.
            var model = new GettingStartedWizardViewModel(WizardModule.Terrain, true, () => closed++);

            ExampleProject project = Assert.Single(model.ExampleProjects);
            // Cleared before the command runs, so Result.DisplayAgain being false shows the
            // checkbox value is copied into the result.
            model.DisplayAgain = false;
            model.ExampleActionCommand.Execute(project);

            Assert.Equal(WizardCommand.OpenPrjectFile, model.Result.Command);
            Assert.Equal(project.ProjectFilePath, model.Result.Options);
            Assert.True(File.Exists(model.Result.Options));
            Assert.False(model.Result.DisplayAgain);
            Assert.Equal(1, closed);

            // A fresh view model shows Result's values when nothing is chosen: NoAction, empty
            // options and DisplayAgain still true; the shared counter goes from 1 to 2.
            var closing = new GettingStartedWizardViewModel(WizardModule.Terrain, true, () => closed++);
            closing.CloseCommand.Execute(null);
            Assert.Equal(WizardCommand.NoAction, closing.Result.Command);
            Assert.Equal("", closing.Result.Options);
            Assert.True(closing.Result.DisplayAgain);
            Assert.Equal(2, closed);
        }

        [Fact]
        public void ExampleListingKeepsValidLinesOfTheModuleWhoseProjectExists()
        {
            // With no folder, and then with an empty one, GetList gives an empty list instead of
            // throwing.
            Assert.Empty(ExampleProject.GetList(WizardModule.RoadEng));
            Directory.CreateDirectory(Root);
            Assert.Empty(ExampleProject.GetList(WizardModule.RoadEng));

            // Traced per line: the first is skipped as a header, the comma line is kept, "x" is
            // read as RoadEng, Missing.prj has no file, "Too, many" splits into six fields, "Too
            // few" has four, the blank line is dropped and module 1 goes to Optimal, so RoadEng
            // gets "Road demo" then "Not a number" in file order.
            WriteListing(
                "0,Roads,Pit.prj,Header line,is skipped",
                "0,Roads,Demo.prj,Road demo,Comma separated",
                "x\tRoads\tPit.prj\tNot a number\tRead as RoadEng",
                "0\tRoads\tMissing.prj\tNo file\tDropped",
                "0\tRoads\tDemo.prj\tToo, many\tfields",
                "0\tRoads\tDemo.prj\tToo few",
                "",
                "1\tRoads\tDemo.prj\tOptimal demo\tOther module");

            var roadEng = ExampleProject.GetList(WizardModule.RoadEng);
            Assert.Equal(new[] { "Road demo", "Not a number" }, roadEng.Select(p => p.Title));
            Assert.Equal("Pit.prj", roadEng[1].Name);
            Assert.Equal("Optimal demo", Assert.Single(ExampleProject.GetList(WizardModule.Optimal)).Title);
            Assert.Empty(ExampleProject.GetList(WizardModule.Survey));
        }

        /// <summary>
        /// Mono has no desktop handler to open a document with, so its shell execute runs an
        /// executable file instead: here the "PDF" is a script that records that it was opened.
        /// </summary>
        [Fact]
        public void OpenPdfForFileOpensThePdfBesideTheProjectOnlyWhenItExists()
        {
            // A new GUID-named temp folder keeps runs apart, and the finally removes it even when
            // an assert fails.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string record = Path.Combine(folder, "opened.txt");
            string pdf = Path.Combine(folder, "Road.pdf");
            // The script appends its own path ($0) to opened.txt, so the record lists every file
            // that was actually launched.
            File.WriteAllText(pdf, "#!/bin/sh\necho \"$0\" >> " + record + "\n");
            // WaitForExit makes sure the execute bit is set before the first open attempt.
            System.Diagnostics.Process.Start("chmod", "+x " + pdf).WaitForExit();
            try
            {
                var gettingStarted = new GettingStartedService().CreateInstance();
                // No Other.pdf exists, so this call must launch nothing; Road.prj maps to Road.pdf
                // beside it.
                gettingStarted.OpenPdfForFile(Path.Combine(folder, "Other.prj"));
                gettingStarted.OpenPdfForFile(Path.Combine(folder, "Road.prj"));

                // The launch is asynchronous, so this polls up to 50 × 100 ms = 5 s for the record
                // to appear.
                for (int i = 0; i < 50 && !File.Exists(record); i++)
                    Thread.Sleep(100);
                Assert.Equal(new[] { pdf }, File.ReadAllLines(record));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

/*
 * Loads the wizard's example projects from a listing file named StartScreen, found under the
 * Valdetra folder in the shared Documents location. GetList finds the file, Read yields one project
 * for each valid line after the header, and the list is then filtered to the requested module. A
 * line must hold five tab- or comma-separated fields, and a project is kept only when its file
 * exists. A missing folder, a missing file or a read failure gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;

namespace Valdetra.GettingStarted.Data
{
    class ExampleProject
    {
        #region Private Fields
        private static readonly string[] StringSplitter = new string[] { "\t", "," };
        private static readonly string GettingsStartedFileName = "StartScreen";
        #endregion

        #region Pubic Properties
        public string Folder { get; set; }
        public string Name { get; set; }        
        public string Description { get; set; }
        public string Title { get; set; }
        public WizardModule Module { get; set; }
        public string ProjectFilePath { get; set; }
        #endregion

        protected ExampleProject()
        {
        }

        #region Protected Methods
        protected bool Parse(string strValue)
        {
            if (string.IsNullOrEmpty(strValue))
                return false;

            string[] words = strValue.Split(StringSplitter, System.StringSplitOptions.None);
            // Commas and tabs count alike, so a title or description that contains a comma gives
            // more than five fields and the line is dropped.
            if (words.Length != 5)
                return false;

            // A non-numeric module field leaves zero, which casts to RoadEng. Numbers outside 0 to
            // 3 match no module.
            int.TryParse(words[0], out int moduleAsInt);

            Module = (WizardModule)moduleAsInt;
            Folder = words[1];
            Name = words[2];
            Title = words[3];
            Description = words[4];

            return true;
        }
        #endregion

        #region Private Methods
        private static IEnumerable<ExampleProject> Read(string filename)
        {
            string[] csvLines = null;
            try
            {
                csvLines = File.ReadAllLines(filename);
            }
            catch (System.Exception)
            {
            }

            if (csvLines == null)
                yield break;

            string folderDir = Path.GetDirectoryName(filename);

            if (!string.IsNullOrEmpty(folderDir))
            {
                for (int i = 1; i < csvLines.Length; i++)
                {
                    ExampleProject project = new ExampleProject();
                    if (project.Parse(csvLines[i]))
                    {
                        // Example: Folder Roads and Name Demo.prj in a listing stored in X give
                        // X\Roads\Demo.prj.
                        project.ProjectFilePath = Path.Combine(folderDir, project.Folder, project.Name);

                        if (File.Exists(project.ProjectFilePath))
                            yield return project;
                    }
                }
            }
        }
        #endregion

        public static List<ExampleProject> GetList(WizardModule module)
        {
            string directory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments), "Valdetra");
            if (!Directory.Exists(directory))
                return new List<ExampleProject>();

            string[] files = Directory.GetFiles(directory, GettingsStartedFileName, SearchOption.AllDirectories);
            if (files.Length == 0)
                return new List<ExampleProject>();

            // Only the first match of the recursive search is read when several StartScreen files
            // exist.
            return Read(files.First()).Where(e => e.Module == module).ToList();
        }
    }
}

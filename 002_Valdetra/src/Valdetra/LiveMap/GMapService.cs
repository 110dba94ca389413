/*
 * Shows GMapForm as a modal feature-picking dialog and returns the data path it reports. Every
 * call builds a new form from the same runtimeArguements array, optionally seeds it with a
 * position, features or a data location, and shows it over the native window wrapping hWnd. After
 * ShowDialog returns, the form is disposed and only its result properties are read. The gMapForm
 * field just keeps the form from the latest call.
 */
using GMap.NET.WindowsForms;
using System;
using System.Windows.Forms;
using Valdetra.LiveMap.Properties;
using Valdetra.Common.Properties;

namespace Valdetra.LiveMap
{
    public class GMapService : IGMapService
    {
        /// <summary>
        /// Replaced by each ShowDlg or ShowDlgWithFeatures call, so it refers only to the form
        /// shown most recently.
        /// </summary>
        GMapForm gMapForm;

        public GMapService(string mapprovider="", string mapmode="")
        {
            // The field initializer for runtimeArguements runs before this constructor body, so
            // the two-slot array already exists when these indices are written. Omitted arguments
            // leave empty strings in place.
            runtimeArguements[0] = mapprovider;
            runtimeArguements[1] = mapmode;
        }

        

        private string[] runtimeArguements = { string.Empty, string.Empty };

        public string ShowDlg(Int32 hWnd)
        {
           
                gMapForm = new GMapForm(runtimeArguements);
                NativeWindow parent = NativeWindow.FromHandle(new System.IntPtr(hWnd));
                gMapForm.ShowDialog(parent);
                gMapForm.Dispose();
                return gMapForm.ChosenDataPath;

        }


        public string ShowDlg(Int32 hWnd, double lat, double lng, int res)
        {
            
                // Every form receives the same array reference, so all dialogs from this service
                // see the same provider and mode values.
                gMapForm = new GMapForm(runtimeArguements);
                // Seeding must happen before ShowDialog, because ShowDialog blocks until the user
                // closes the dialog.
                gMapForm.SetVariables(lat, lng, res);
                NativeWindow parent = NativeWindow.FromHandle(new System.IntPtr(hWnd));
                gMapForm.ShowDialog(parent);
                gMapForm.Dispose();
                return gMapForm.ChosenDataPath;
            
        }


        /// <summary>
        /// Use Gmap picker dialogue to select features
        /// </summary>
        /// <param name="hWnd">Handle to the parent window</param>
        /// <param name="lat">latitude values of all features</param>
        /// <param name="lng">longitude values of all features</param>
        /// <param name="counter">for multipolygon case stores the lat,lng count for each feature. eg. countours aray for line </param>
        /// <param name="isPolygon"></param>
        /// <returns>String containing saved KmlData</returns>
        public string ShowDlgWithFeatures(Int32 hWnd, Double[] lat, Double[] lng, Int32[] counter,Boolean isPolygon )
        {
            
               gMapForm = new GMapForm(runtimeArguements);
               gMapForm.setFeatures(lat, lng,counter,isPolygon);
               NativeWindow parent = NativeWindow.FromHandle(new System.IntPtr(hWnd));
               gMapForm.ShowDialog(parent);
               gMapForm.Dispose();
               return gMapForm.ChosenDataPath;
            
        }

        public String ShowDlgWithFeatures(Int32 hWnd, Double[] lat, Double[] lng, Int32[] counter, Boolean isPolygon, String dataLocationPath)
        {
            
                gMapForm = new GMapForm(runtimeArguements);
                gMapForm.setFeatures(lat, lng, counter, isPolygon);
                gMapForm.ResetDataLocation(dataLocationPath);
                NativeWindow parent = NativeWindow.FromHandle(new System.IntPtr(hWnd));
                gMapForm.ShowDialog(parent);
                gMapForm.Dispose();
                String chosenDataPath = "";

                // Only this overload checks IsSaved, so a dialog closed without saving yields an
                // empty string here, while the other overloads return ChosenDataPath
                // unconditionally.
                if (gMapForm.IsSaved)
                    chosenDataPath = gMapForm.ChosenDataPath;
                return chosenDataPath;
         }

       

    }
}

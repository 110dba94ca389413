/*
 * Lets COM callers open the map dialogs, using a map provider and mode that this object stores.
 * SetRuntimeParameters only records the two strings. Each dialog call then builds a fresh
 * GMapService from whatever values were last stored and returns that service's string result as it
 * is. If SetRuntimeParameters is never called, both values stay at their initial empty strings.
 */
using System.Runtime.InteropServices;
using Valdetra.LiveMap;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid("42F63502-CED3-40C1-9226-35002F046BEB")]
    public interface IGMapInteropService
    {
        /// <summary>
        /// The stored values are read only when a dialog is opened, so a change affects dialogs
        /// opened afterwards and not any earlier service.
        /// </summary>
        void SetRuntimeParameters(string map, string mode);
        string ShowDlg(int hWnd);
        string ShowDlg(int hWnd, double lat, double lng, int res);
        /// <summary>
        /// The coordinate arrays, counter and isPolygon are forwarded without any length or content
        /// checks here.
        /// </summary>
        string ShowDlgWithFeatures(int hWnd, double[] lat, double[] lng, int[] counter, bool isPolygon,
            string dataLocationPath);
        /// <summary>
        /// This overload matches the one above but has no dataLocationPath, and it calls the
        /// matching GMapService overload.
        /// </summary>
        string ShowDlgWithFeatures(int hWnd, double[] lat, double[] lng, int[] counter, bool isPolygon);
    }

    internal class GMapInteropService : IGMapInteropService
    {
        /// <summary>
        /// Holds only the most recently created service. Every dialog call replaces it, and nothing
        /// reads it back later.
        /// </summary>
        private GMapService gmapservice;

        private string mapprovider = string.Empty;
        private string mapmode = string.Empty;

        public GMapInteropService()
        {
        }

        public void SetRuntimeParameters(string map, string mode)
        {
            mapprovider = map;
            mapmode = mode;
        }

        public string ShowDlg(int hWnd)
        {
            gmapservice = new GMapService(mapprovider, mapmode);
            return gmapservice.ShowDlg(hWnd);
        }

        public string ShowDlg(int hWnd, double lat, double lng, int res)
        {
            gmapservice = new GMapService(mapprovider, mapmode);
            return gmapservice.ShowDlg(hWnd, lat, lng, res);
        }

        public string ShowDlgWithFeatures(int hWnd, double[] lat, double[] lng, int[] counter, bool isPolygon,
            string dataLocationPath)
        {
            gmapservice = new GMapService(mapprovider, mapmode);
            return gmapservice.ShowDlgWithFeatures(hWnd, lat, lng, counter, isPolygon, dataLocationPath);
        }

        public string ShowDlgWithFeatures(int hWnd, double[] lat, double[] lng, int[] counter, bool isPolygon)
        {
            gmapservice = new GMapService(mapprovider, mapmode);
            return gmapservice.ShowDlgWithFeatures(hWnd, lat, lng, counter, isPolygon);
        }
    }
}

using System;

namespace Valdetra.LiveMap
{
    /// <summary>
    /// Callback shape for reporting a failure as a numeric code plus a text detail.
    /// </summary>
    public delegate void MapProviderErrorCallBack(int iErrorCode, string sErrorDetail);

    /// <summary>
    /// Interface for GMapService.
    /// </summary>
    public interface IGMapService
    {
        /// <summary>
        /// Use Gmap picker dialogue to select features
        /// </summary>
        /// <param name="hWnd">Handle to the parent window</param>
        /// <returns>String containing saved KmlData</returns>
        String ShowDlg(Int32 hWnd);

        /// <summary>
        /// Use Gmap picker dialogue to select features with provided lat,lng and resolution
        /// </summary>
        /// <param name="hWnd">Handle to the parent window</param>
        /// <param name="lat">Latitude value</param>
        /// <param name="lng">Logitude value</param>
        /// <param name="res">zoom level</param>
        /// <returns>String containing saved KmlData</returns>
        String ShowDlg(Int32 hWnd, Double lat, Double lng, Int32 res);


        /// <summary>
        /// Use Gmap picker dialogue to select features with given input data
        /// </summary>
        /// <param name="hWnd">Handle to the parent window</param>
        /// <param name="latitude">lat array</param>
        /// <param name="longitude">lng array</param>
        /// <param name="counter">for multipolygon case stores the lat,lng count for each feature. eg. countours aray for line </param>
        /// <param name="isPolygon"></param>
        /// <returns>String containing saved KmlData</returns>
        String ShowDlgWithFeatures(Int32 hWnd, Double[] latitude, Double[] longitude, Int32[] counter, Boolean isPolygon);


        /// <summary>
        /// Loads features in map based on the input arguments. Load data based on input location path
        /// </summary>
        /// <param name="hWnd">Handle to the parent window</param>
        /// <param name="latitude">lat array</param>
        /// <param name="longitude">lng array</param>
        /// <param name="counter">for multipolygon case stores the lat,lng count for each feature. eg. countours aray for line </param>
        /// <param name="isPolygon"></param>
        /// <param name="dataLocationPath">String containing file path</param>
        /// <returns>String containing saved KmlData</returns>
        String ShowDlgWithFeatures(int hWnd, double[] latitude, double[] longitude, int[] counter, Boolean isPolygon, String dataLocationPath);


    }
}

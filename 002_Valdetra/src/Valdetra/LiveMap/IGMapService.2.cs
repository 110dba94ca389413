/*
 * Declares how a host application opens the map dialog and reads its result. Each call takes the
 * owner window handle as an int and returns a string.
 */
namespace Valdetra.LiveMap
{
    /// <summary>
    /// Callback shape for reporting a failure as a numeric code plus a text detail.
    /// </summary>
    public delegate void MapProviderErrorCallBack(int iErrorCode, string sErrorDetail);

    public interface IGMapService
    {
        /// <summary>
        /// Opens the dialog with only the owner window handle given.
        /// </summary>
        string ShowDlg(int hWnd);

        /// <summary>
        /// Adds a starting latitude and longitude and a res value to the plain dialog call.
        /// </summary>
        string ShowDlg(int hWnd, double lat, double lng, int res);

        /// <summary>
        /// ShowDlgWithFeatures
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="lat"></param>
        /// <param name="lng"></param>
        /// <param name="counter"></param>
        /// <param name="isPolygon"></param>
        /// <returns></returns>
        string ShowDlgWithFeatures(int hWnd, double[] lat, double[] lng, int[] counter, bool isPolygon);

        /// <summary>
        /// ShowDlgWithFeatures with datalocationpath parameter
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="lat"></param>
        /// <param name="lng"></param>
        /// <param name="counter"></param>
        /// <param name="isPolygon"></param>
        /// <param name="dataLocationPath"></param>
        /// <returns></returns>
        string ShowDlgWithFeatures(int hWnd, double[] lat, double[] lng, int[] counter, bool isPolygon, string dataLocationPath);
    }
}

/*
 * The live map picker dialog. The runtime arguments name the provider, as
 * MapProviderHandler.ProviderNameFromId writes it, and the mode (Street, Satellite or Terrain; an
 * empty mode takes the provider's first); an unknown provider or a mode it lacks is reported and
 * the dialog closes having saved nothing. On load it reads the provider settings from the INI file
 * ConfigurableMapProvider.Init names, hands keys and URLs to the providers, and opens the map at
 * the SetVariables position, else on the features, else on a custom provider's bounds, else at a
 * default. Features are drawn over the tiles; with the crop box checked a drag selects the area to
 * save instead of panning. High Res Save runs SaveForm on that area (or the visible one) and, when
 * it saves, closes with OK and its path in ChosenDataPath.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.MapProviders;
using Valdetra.Common.Properties;
using Valdetra.LiveMap.Core;
using Valdetra.LiveMap.Forms;

namespace Valdetra.LiveMap
{
    public partial class GMapForm : Form
    {
        /// <summary>
        /// The order is the index of MapProviderHandler's list.
        /// </summary>
        public enum ProviderID { Google, Bing, Usgs, MapTiler, Here, HereCode, MapBox, ArcGIS, Configurable, Configurable2 }

        /// <summary>
        /// The order matches the modes arrays in PickProvider, so a SourceType cast to int indexes
        /// them: stStreet is 0, stSatellite 1 and stTerrain 2. A mode argument such as "satellite"
        /// parses to stSatellite because PickProvider adds the st prefix and ignores case.
        /// </summary>
        public enum SourceType { stStreet, stSatellite, stTerrain }

        /// <summary>
        /// Only the bare file name is passed to the configurable providers' Init; loading and
        /// saving use the path read back from ConfigurableMapProvider01.Instance.sIniFileName, not
        /// this constant.
        /// </summary>
        internal const string IniFileName = "LiveMapProviders.ini";

        /// <summary>
        /// Empty until a save succeeds.
        /// </summary>
        public string ChosenDataPath { get; private set; } = string.Empty;
        /// <summary>
        /// Set together with ChosenDataPath, and only when SaveForm returns OK; a rejected start or
        /// a cancel leaves it false.
        /// </summary>
        public bool IsSaved { get; private set; }

        /// <summary>
        /// Index 0 is the provider name and index 1 the mode, and both are read, so callers must
        /// pass at least two entries.
        /// </summary>
        private readonly string[] runtimeArguments;
        /// <summary>
        /// Not readonly because EditMapProvidersBtn_Click replaces it through a ref call when the
        /// edit dialog is accepted.
        /// </summary>
        private MapProviderHandler providerHandler = new MapProviderHandler();
        /// <summary>
        /// Null until GMapForm_Load picks it; ShowArea, Paint and the save handler all read it.
        /// </summary>
        private MyMapProviderBase provider;
        private SourceType sourceType;
        /// <summary>
        /// Handed to SaveForm unchanged; it stays empty unless ResetDataLocation is called.
        /// </summary>
        private string dataLocation = string.Empty;
        /// <summary>
        /// Null unless SetVariables ran before load; when set, it wins over the features and the
        /// provider bounds.
        /// </summary>
        private PointLatLng? startPosition;
        private int startZoom;
        /// <summary>
        /// These three arrays are parallel: the coordinate arrays are flat and split into features
        /// by the counts in featureCounter.
        /// </summary>
        private double[] featureLat;
        private double[] featureLng;
        private int[] featureCounter;
        private bool featuresArePolygons;
        /// <summary>
        /// The selection is kept in lat/lng rather than pixels, so the rectangle stays on the same
        /// ground when the map moves. A value in selectionEnd marks a selection, and it is only set
        /// while selectionStart holds one.
        /// </summary>
        private PointLatLng? selectionStart;
        private PointLatLng? selectionEnd;
        /// <summary>
        /// Detail from the last OnMapProviderError; Paint puts it before the failed-tile message,
        /// and it is cleared when the settings are edited.
        /// </summary>
        private string providerError = string.Empty;

        public GMapForm(string[] runtimeArguments)
        {
            InitializeComponent();
            this.runtimeArguments = runtimeArguments;
        }

        /// <summary>
        /// res becomes the map zoom level.
        /// </summary>
        public void SetVariables(double lat, double lng, int res)
        {
            startPosition = new PointLatLng(lat, lng);
            startZoom = res;
        }

        /// <summary>
        /// counter[i] consecutive points of lat and lng make feature i.
        /// </summary>
        public void setFeatures(double[] lat, double[] lng, int[] counter, bool isPolygon)
        {
            featureLat = lat;
            featureLng = lng;
            featureCounter = counter;
            featuresArePolygons = isPolygon;
        }

        public void ResetDataLocation(string path)
        {
            dataLocation = path;
        }

        /// <summary>
        /// Makes sure CommonApplicationData\Valdetra\Gmap exists and holds the placeholder tile the
        /// providers load.
        /// </summary>
        internal static void PrepareGmapFolder()
        {
            // CreateDirectory does nothing when the folder already exists, so running this on each
            // load costs little.
            string folder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valdetra"), "Gmap");
            Directory.CreateDirectory(folder);
            string placeholder = Path.Combine(folder, "imagenotfound.jpg");
            // The resource is written only when no file is there; an existing file is left as it
            // is.
            if (!File.Exists(placeholder))
            {
                Properties.Resources.imagenotfound.Save(placeholder, ImageFormat.Jpeg);
            }
        }

        private void GMapForm_Load(object sender, EventArgs e)
        {
            Text = Resources.LiveMapForm_Title;
            EditMapProvidersBtn.Text = Resources.LiveMapsForm_EditMapProvidersBtn;
            CropCheckBox.Text = Resources.LiveMapsForm_CropCheckBox;
            HighResSaveBtn.Text = Resources.LiveMapsForm_HighResSaveBtn;
            CancelBtn.Text = Resources.LiveMapsForm_CancelBtn;

            // The placeholder must be on disk before any tile is fetched, since a failed tile
            // falls back to it.
            PrepareGmapFolder();
            provider = PickProvider();
            // PickProvider has already told the user why; closing here leaves ChosenDataPath empty
            // and IsSaved false.
            if (provider == null)
            {
                Close();
                return;
            }

            // Both configurable providers get the INI name first, and the handler then reads from
            // the path the first one holds, so this order is needed.
            ConfigurableMapProvider01.Instance.Init(IniFileName);
            ConfigurableMapProvider02.Instance.Init(IniFileName);
            providerHandler.Init();
            providerHandler.LoadFromInIFile(ConfigurableMapProvider01.Instance.sIniFileName);
            ApplyProviderSettings();
            // Errors the provider reports reach providerError and the status label.
            provider.m_pErrorDelegate = OnMapProviderError;

            // A provider without its own limits falls back to zoom 1 to 17.
            MapControl.MinZoom = provider.MinZoom ?? 1;
            MapControl.MaxZoom = provider.MaxZoom ?? 17;
            MapControl.MapProvider = provider;
            // Looked up for every provider, but its bounds are used only when the chosen provider
            // is configurable.
            MapProviderEditFormInfo custom = providerHandler.GetMapProvider(MapProviderHandler.ProviderIdFromName(runtimeArguments[0]));
            if (startPosition.HasValue)
            {
                MapControl.Position = startPosition.Value;
                MapControl.Zoom = startZoom;
            }
            else if (featureCounter != null && featureLat.Length > 0)
            {
                // Bounding box of all feature points: top is the largest latitude and left the
                // smallest longitude. Points (10, 20) and (12, 25) give top 12, left 20, bottom 10
                // and right 25.
                ShowArea(featureLat.Max(), featureLng.Min(), featureLat.Min(), featureLng.Max());
            }
            else if (provider is ConfigurableMapProvider && custom.IsAreaDefined())
            {
                ShowArea(custom.dTop, custom.dLeft, custom.dBottom, custom.dRight);
            }
            else
            {
                // With nothing to show, the map opens at 45° N, 15° E, zoom 5.
                MapControl.Position = new PointLatLng(45, 15);
                MapControl.Zoom = 5;
            }
        }

        /// <summary>
        /// The provider for the arguments' provider and mode, or null after telling the user why not.
        /// </summary>
        private MyMapProviderBase PickProvider()
        {
            // Each array holds the Street, Satellite and Terrain provider at indices 0, 1 and 2;
            // null marks a mode that source lacks.
            MyMapProviderBase[] modes;
            // Any id without a case, HereCode among them, ends in the default branch.
            switch ((ProviderID)MapProviderHandler.ProviderIdFromName(runtimeArguments[0]))
            {
                case ProviderID.Google:
                    modes = new MyMapProviderBase[] { LibraryMapProvider.GoogleMap, LibraryMapProvider.GoogleSatelliteMap, null };
                    break;
                case ProviderID.Bing:
                    modes = new MyMapProviderBase[] { LibraryMapProvider.BingMap, LibraryMapProvider.BingSatelliteMap, null };
                    break;
                case ProviderID.ArcGIS:
                    modes = new MyMapProviderBase[] { LibraryMapProvider.ArcGISStreetMap, LibraryMapProvider.ArcGISSatelliteMap, null };
                    break;
                case ProviderID.MapTiler:
                    modes = new MyMapProviderBase[] { MapTilerMapProvider.Instance, MapTilerSatelliteMapProvider.Instance, MapTilerTerrainMapProvider.Instance };
                    break;
                case ProviderID.Usgs:
                    modes = new MyMapProviderBase[] { UsgsMapProvider.Instance, UsgsSatelliteMapProvider.Instance, null };
                    break;
                case ProviderID.MapBox:
                    modes = new MyMapProviderBase[] { null, MapBox.Instance, MapboxTerrain.Instance };
                    break;
                case ProviderID.Here:
                    modes = new MyMapProviderBase[] { HereMapProvider.Instance, null, null };
                    break;
                case ProviderID.Configurable:
                    // A configurable provider serves whatever its URL template returns, so all
                    // three modes map to the same instance.
                    modes = new MyMapProviderBase[] { ConfigurableMapProvider01.Instance, ConfigurableMapProvider01.Instance, ConfigurableMapProvider01.Instance };
                    break;
                case ProviderID.Configurable2:
                    modes = new MyMapProviderBase[] { ConfigurableMapProvider02.Instance, ConfigurableMapProvider02.Instance, ConfigurableMapProvider02.Instance };
                    break;
                default:
                    MessageBox.Show(this, Resources.LiveMapsForm_MessageBox_InvalidProvider, Resources.LiveMapsForm_MessageBox_TitleWarning);
                    return null;
            }

            string mode = runtimeArguments[1];
            if (string.IsNullOrEmpty(mode))
            {
                // An empty mode takes the first non-null slot; for MapBox that is index 1, so
                // sourceType becomes stSatellite.
                sourceType = (SourceType)Array.FindIndex(modes, m => m != null);
            }
            else if (!Enum.TryParse("st" + mode, true, out sourceType) || modes[(int)sourceType] == null)
            {
                // Reached when the name parses to no SourceType or to a slot the source leaves
                // null, such as Terrain for Google.
                MessageBox.Show(this, Resources.LiveMapsForm_MessageBox_InvalidMode, Resources.LiveMapsForm_MessageBox_TitleWarning);
                return null;
            }
            return modes[(int)sourceType];
        }

        private void ApplyProviderSettings()
        {
            MapProviderEditFormInfo here = providerHandler.GetMapProvider((int)ProviderID.Here);
            // Here uses two keys, the activation key as app id and the secondary key as app code;
            // the other keyed providers use only the activation key.
            HereMapProviderBase.App_ID = here.sActivationKey;
            HereMapProviderBase.App_Code = here.sSecondaryKey;
            // The chained assignment gives the street and satellite instances the same key.
            GoogleMapProvider.Instance.ApiKey = GoogleSatelliteMapProvider.Instance.ApiKey = providerHandler.GetMapProvider((int)ProviderID.Google).sActivationKey;
            BingMapProvider.Instance.ClientKey = BingSatelliteMapProvider.Instance.ClientKey = providerHandler.GetMapProvider((int)ProviderID.Bing).sActivationKey;
            MapTilerMapProviderBase.DevKey = providerHandler.GetMapProvider((int)ProviderID.MapTiler).sActivationKey;
            UsgsMapProviderBase.DevKey = providerHandler.GetMapProvider((int)ProviderID.Usgs).sActivationKey;
            MapBox.Instance.MapKey = MapboxTerrain.Instance.MapKey = providerHandler.GetMapProvider((int)ProviderID.MapBox).sActivationKey;
            // The configurable providers get a URL template rather than a key.
            ConfigurableMapProvider01.Instance.SetUrlFormat(providerHandler.GetMapProvider((int)ProviderID.Configurable).sUrl);
            ConfigurableMapProvider02.Instance.SetUrlFormat(providerHandler.GetMapProvider((int)ProviderID.Configurable2).sUrl);
            // New settings bring a new token: its first refusal is reported again.
            ConfigurableMapProvider01.Instance.TokenValid = 1;
            ConfigurableMapProvider02.Instance.TokenValid = 1;
        }

        /// <summary>
        /// Centres the map on the box and takes the highest zoom at which it fits the view.
        /// </summary>
        private void ShowArea(double top, double left, double bottom, double right)
        {
            MapControl.Position = new PointLatLng((top + bottom) / 2, (left + right) / 2);
            // Walks down from the highest zoom, so the first fit is the closest view; if nothing
            // fits, the loop ends with MinZoom set.
            for (int zoom = MapControl.MaxZoom; zoom >= MapControl.MinZoom; zoom--)
            {
                GPoint topLeft = provider.Projection.FromLatLngToPixel(new PointLatLng(top, left), zoom);
                GPoint bottomRight = provider.Projection.FromLatLngToPixel(new PointLatLng(bottom, right), zoom);
                MapControl.Zoom = zoom;
                // The pixel span is compared with the control's size; a box 300 × 200 pixels wide
                // at some zoom fits an 800 × 560 control there.
                if (bottomRight.X - topLeft.X <= MapControl.Width && bottomRight.Y - topLeft.Y <= MapControl.Height)
                {
                    break;
                }
            }
        }

        private void OnMapProviderError(int iErrorCode, string sErrorDetail)
        {
            // Stored at once from any thread; only the label update below is marshalled.
            providerError = sErrorDetail;
            // When called off the label's thread, BeginInvoke posts the update to the label's
            // thread without waiting.
            if (LabelStatus.InvokeRequired)
            {
                LabelStatus.BeginInvoke(new Action(() => LabelStatus.Text = sErrorDetail));
            }
            else
            {
                LabelStatus.Text = sErrorDetail;
            }
        }

        private Point ToLocal(PointLatLng point)
        {
            GPoint local = MapControl.FromLatLngToLocal(point);
            // Fractional pixel positions are truncated toward zero.
            return new Point((int)local.X, (int)local.Y);
        }

        /// <summary>
        /// Runs after the tiles are drawn: reports a failed tile, then draws the features and the
        /// selected area over the map.
        /// </summary>
        private void MapControl_Paint(object sender, PaintEventArgs e)
        {
            // A non-empty LastRequestException is shown after any stored provider detail; Trim
            // drops the joining space when providerError is empty.
            string failure = provider.LastRequestException;
            if (failure.Length > 0)
            {
                LabelStatus.Text = (providerError + " " + failure).Trim();
            }

            if (featureCounter != null)
            {
                using (Pen pen = new Pen(Color.Red, 2))
                {
                    // Offset of the current feature in the flat arrays: counts {3, 2} give feature
                    // 0 the indices 0 to 2 and feature 1 the indices 3 and 4.
                    int first = 0;
                    foreach (int count in featureCounter)
                    {
                        Point[] points = new Point[count];
                        for (int i = 0; i < count; i++)
                        {
                            points[i] = ToLocal(new PointLatLng(featureLat[first + i], featureLng[first + i]));
                        }
                        first += count;
                        // A feature with a single point is converted but not drawn.
                        if (count > 1 && featuresArePolygons)
                        {
                            e.Graphics.DrawPolygon(pen, points);
                        }
                        else if (count > 1)
                        {
                            e.Graphics.DrawLines(pen, points);
                        }
                    }
                }
            }

            // Only a selection with an end point is drawn; Min and Abs order the corners, so a
            // drag in any direction gives a positive width and height.
            if (selectionEnd.HasValue)
            {
                Point a = ToLocal(selectionStart.Value);
                Point b = ToLocal(selectionEnd.Value);
                using (Pen pen = new Pen(Color.Blue, 2))
                {
                    e.Graphics.DrawRectangle(pen, Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(a.X - b.X), Math.Abs(a.Y - b.Y));
                }
            }
        }

        private void MapControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing starts a new selection and clears the old end, so a click without a drag
            // leaves no area for the save.
            if (CropCheckBox.Checked && e.Button == MouseButtons.Left)
            {
                selectionStart = MapControl.FromLocalToLatLng(e.X, e.Y);
                selectionEnd = null;
            }
        }

        private void MapControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Only a drag that began with a crop press updates the end point; Invalidate repaints
            // the rectangle at once.
            if (CropCheckBox.Checked && e.Button == MouseButtons.Left && selectionStart.HasValue)
            {
                selectionEnd = MapControl.FromLocalToLatLng(e.X, e.Y);
                MapControl.Invalidate();
            }
        }

        private void CropCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Panning is turned off while cropping so that a left drag selects instead; toggling
            // either way discards the selection.
            MapControl.CanDragMap = !CropCheckBox.Checked;
            selectionStart = null;
            selectionEnd = null;
            MapControl.Invalidate();
        }

        private void EditMapProvidersBtn_Click(object sender, EventArgs e)
        {
            MapProviderEditForm editForm = new MapProviderEditForm();
            editForm.SetMapProviderHandler(providerHandler);
            if (editForm.ShowDialog(this) == DialogResult.OK)
            {
                // The edited handler replaces this one, is saved to the INI file and applied, old
                // errors are cleared, and the tiles reload so new keys and URLs take effect.
                editForm.GetProviderHandler(ref providerHandler);
                providerHandler.SaveToIniFile(ConfigurableMapProvider01.Instance.sIniFileName);
                ApplyProviderSettings();
                providerError = string.Empty;
                LabelStatus.Text = string.Empty;
                MapControl.ReloadMap();
            }
            // Disposed whether the dialog was accepted or cancelled.
            editForm.Dispose();
        }

        private void HighResSaveBtn_Click(object sender, EventArgs e)
        {
            SaveForm saveForm = new SaveForm();
            if (selectionEnd.HasValue)
            {
                // Corners are normalised, so the drag direction doesn't matter: start (8, 7) and
                // end (10, 5) give top-left (10, 5) and bottom-right (8, 7).
                PointLatLng a = selectionStart.Value;
                PointLatLng b = selectionEnd.Value;
                saveForm.TopLeftPoint = new PointLatLng(Math.Max(a.Lat, b.Lat), Math.Min(a.Lng, b.Lng));
                saveForm.BottmRightPoint = new PointLatLng(Math.Min(a.Lat, b.Lat), Math.Max(a.Lng, b.Lng));
            }
            else
            {
                // Without a selection the visible area is saved, from the first pixel to the last
                // one at Width - 1 and Height - 1.
                saveForm.TopLeftPoint = MapControl.FromLocalToLatLng(0, 0);
                saveForm.BottmRightPoint = MapControl.FromLocalToLatLng(MapControl.Width - 1, MapControl.Height - 1);
            }
            saveForm.MapSourceType = sourceType;
            // Both resolution settings start at the current zoom.
            saveForm.Resolution = MapControl.Zoom;
            saveForm.MapResolution = MapControl.Zoom;
            // The slider limit is changed only when the provider declares a maximum zoom.
            if (provider.MaxZoom.HasValue)
            {
                saveForm.MaxTrackBar = provider.MaxZoom.Value;
            }
            saveForm.CurrentMapProvider = provider;
            saveForm.DataLocation = dataLocation;
            saveForm.oCulture = CultureInfo.InvariantCulture;
            if (saveForm.ShowDialog(this) == DialogResult.OK)
            {
                // Only an OK from SaveForm records its path and closes this dialog with OK.
                ChosenDataPath = saveForm.ChosenDataPath;
                IsSaved = true;
                DialogResult = DialogResult.OK;
                Close();
            }
            saveForm.Dispose();
        }
    }
}

/*
 * Exercises the live-map component against the local tile server that LiveMapFixture provides: map
 * dialogs, provider lookup, custom-provider error handling, provider settings in ini files, the
 * provider editor and authorization assistant, image and terrain export, and tile-range sizing.
 * Dialog tests pass a blocking call to Drive and a callback that inspects each shown form and
 * clicks its buttons; Find and Click locate controls by name. Several tests share the
 * ConfigurableMapProvider01/02 singletons and the ini file that SetCustomUrl writes, so each test
 * sets the URL it needs before using them. The four tile helpers below compute Web Mercator tile
 * indices and edges independently of the code under test, so pixels, sizes and world files can be
 * checked against them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GeographicLib;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using Valdetra.Common.Helpers;
using Valdetra.Common.Properties;
using Valdetra.LiveMap;
using Valdetra.LiveMap.Core;
using Valdetra.LiveMap.Forms;
using Xunit;
using static Valdetra.Tests.LiveMapFixture;

namespace Valdetra.Tests
{
    /// <summary>
    /// Shares one LiveMapFixture (tile server and URL builder) across all tests in the class.
    /// </summary>
    public class LiveMapTests : IClassFixture<LiveMapFixture>
    {
        private readonly LiveMapFixture fx;

        public LiveMapTests(LiveMapFixture fixture)
        {
            fx = fixture;
        }

        /// <summary>
        /// Column of the tile holding a longitude at zoom z, from 2^z equal columns across 360
        /// degrees. For example, 15.49 at z=12 gives 195.49/360*4096 ≈ 2224.2, so column 2224.
        /// </summary>
        private static long TileX(double lng, int z) { return (long)Math.Floor((lng + 180) / 360 * (1 << z)); }
        /// <summary>
        /// Row of the tile holding a latitude, using the Mercator y as ln((1+s)/(1-s)) with s =
        /// sin(lat); row 0 is north. At lat 0 the log is 0, so the row is half of 2^z, for example
        /// 1 at z=1.
        /// </summary>
        private static long TileY(double lat, int z) { double s = Math.Sin(lat * Math.PI / 180); return (long)Math.Floor((0.5 - Math.Log((1 + s) / (1 - s)) / (4 * Math.PI)) * (1 << z)); }
        /// <summary>
        /// Western edge longitude of tile column x, the inverse of TileX.
        /// </summary>
        private static double TileLng(long x, int z) { return x * 360.0 / (1 << z) - 180; }
        /// <summary>
        /// Northern edge latitude of tile row y; passing y+1 gives the row's southern edge.
        /// </summary>
        private static double TileLat(long y, int z) { return Math.Atan(Math.Sinh(Math.PI * (1 - 2.0 * y / (1 << z)))) * 180 / Math.PI; }

        /// <summary>
        /// Points the "0-Custom" provider at a URL by writing it as the Url entry of section
        /// CustomMapProvider0 in the provider's ini file. Init runs first so that sIniFileName is
        /// set from GMapForm.IniFileName.
        /// </summary>
        private static void SetCustomUrl(string url)
        {
            ConfigurableMapProvider01.Instance.Init(GMapForm.IniFileName);
            new IniFile(ConfigurableMapProvider01.Instance.sIniFileName).Write("Url", url, "CustomMapProvider0");
        }

        [Fact]
        public void MapDialogShowsTheArgumentsProviderAndModeWithTheFeaturesAndRefusesOthers()
        {
            // In the pattern, {0} is the zoom, {1} the tile x and {2} the tile y, as the log check
            // in the next test shows (/3/1/2.png for tile (1,2) at zoom 3).
            SetCustomUrl(fx.Url("/{0}/{1}/{2}.png"));
            double[] lat = { 45.51, 45.53, 45.49 }, lng = { 15.48, 15.52, 15.53 };
            string path = null;
            // The lat/lng arrays give three vertices and are reused below to find where the drawn
            // line passes.
            Drive(() => path = new GMapService("0-Custom", "Street").ShowDlgWithFeatures(0, lat, lng, new[] { 3 }, true, Path.GetTempPath()), form =>
            {
                GMapControl map = Find<GMapControl>(form, "MapControl");
                Assert.Same(ConfigurableMapProvider01.Instance, map.MapProvider);
                using (Bitmap shot = new Bitmap(map.Width, map.Height))
                {
                    map.DrawToBitmap(shot, new Rectangle(0, 0, map.Width, map.Height));
                    // The second vertex, in control pixels, must be painted red by the drawn
                    // feature.
                    GPoint vertex = map.FromLatLngToLocal(new PointLatLng(lat[1], lng[1]));
                    Assert.Equal(Color.Red.ToArgb(), shot.GetPixel((int)vertex.X, (int)vertex.Y).ToArgb());
                    // Finds the tile under the map centre and its north-west corner in control
                    // pixels. A pixel 30 px inside that tile must match the fixture server's
                    // colour for that tile, which shows the tiles came through the custom URL.
                    long x = TileX(map.Position.Lng, map.Zoom), y = TileY(map.Position.Lat, map.Zoom);
                    GPoint corner = map.FromLatLngToLocal(new PointLatLng(TileLat(y, map.Zoom), TileLng(x, map.Zoom)));
                    Assert.Equal(TileServer.Server.TileColor(map.Zoom, x, y).ToArgb(), shot.GetPixel((int)corner.X + 30, (int)corner.Y + 30).ToArgb());
                }
                Click(form, "CancelBtn");
            });
            // Cancel makes the dialog return an empty string, not a path.
            Assert.Equal("", path);

            // Each name/mode pair must select the given provider singleton; USGS-beta is given an
            // empty mode.
            foreach (var pick in new[] { Tuple.Create("MapTiler", "Terrain", (GMapProvider)MapTilerTerrainMapProvider.Instance), Tuple.Create("USGS-beta", "", (GMapProvider)UsgsMapProvider.Instance) })
            {
                Drive(() => new GMapService(pick.Item1, pick.Item2).ShowDlg(0, 45.5, 15.5, 8), form =>
                {
                    Assert.Same(pick.Item3, Find<GMapControl>(form, "MapControl").MapProvider);
                    Click(form, "CancelBtn");
                });
            }

            // GMap.NET's own Bing provider with the key from the settings: the tile under the
            // position is asked by its quadkey, and here, unreachable, logged as failed.
            new IniFile(ConfigurableMapProvider01.Instance.sIniFileName).Write("Bing", "bing-key", "ProviderKeys");
            Drive(() => new GMapService("Bing", "Satellite").ShowDlg(0, 45.5, 15.5, 12), form =>
            {
                Assert.Same(LibraryMapProvider.BingSatelliteMap, Find<GMapControl>(form, "MapControl").MapProvider);
                Click(form, "CancelBtn");
            });
            // The quadkey in the logged URL has 12 digits, one per level of the requested zoom 12,
            // and the key comes from the ProviderKeys section written above.
            Assert.Contains("https://ecn.t1.tiles.virtualearth.net/tiles/a120230332002.jpeg?g=1&mkt=en&key=bing-key",
                File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valdetra", "Gmap", "GmapLog.txt")));

            // The callback may run more than once for the same message box, so a text is added
            // only when it differs from the last one recorded.
            List<string> messages = new List<string>();
            foreach (string[] refused in new[] { new[] { "OpenStreetMap", "Street" }, new[] { "Google", "Terrain" } })
            {
                Drive(() => path = new GMapService(refused[0], refused[1]).ShowDlg(0), form =>
                {
                    // The message text is read from the form's private msgbox_text field by
                    // reflection, since no control exposes it here.
                    string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    if (messages.LastOrDefault() != text)
                    {
                        messages.Add(text);
                    }
                    Click(form, "OK");
                });
                Assert.Equal("", path);
            }
            // OpenStreetMap is refused as a provider and Google is refused for the Terrain mode,
            // each with its own message, and both calls return an empty path.
            Assert.Equal(new[] { Resources.LiveMapsForm_MessageBox_InvalidProvider, Resources.LiveMapsForm_MessageBox_InvalidMode }, messages);
        }

        [Fact]
        public void CustomProviderReportsItsFirstRefusedRequestOnceAndLogsEveryFailedAddress()
        {
            // Prepares the Gmap folder that holds GmapLog.txt, which is read at the end of the
            // first block.
            GMapForm.PrepareGmapFolder();
            ConfigurableMapProvider02 provider = ConfigurableMapProvider02.Instance;
            List<string> reports = new List<string>();
            // Collects only the detail text of each error report, so duplicate reports would show
            // as extra entries.
            provider.m_pErrorDelegate = (code, detail) => reports.Add(detail);
            provider.TokenValid = 1;
            // The fixture server rejects this token with 401, which the next assertions rely on.
            provider.SetUrlFormat(fx.Url("/{0}/{1}/{2}.png?token=forged"));
            PureImage placeholder = provider.GetPlaceHolderImageNotFound();

            Assert.NotNull(placeholder);
            // A refused tile yields the provider's not-found placeholder instance rather than
            // null.
            Assert.Same(placeholder, provider.GetTileImage(new GPoint(1, 2), 3));
            Assert.Contains("401", provider.LastRequestException);
            // A second refused request gives the placeholder again but must not add a second
            // report.
            Assert.Same(placeholder, provider.GetTileImage(new GPoint(1, 2), 3));
            Assert.Equal(new[] { Resources.LiveMapsForm_LabelMapProviderError_Unauthorized }, reports);
            // The logged address has the pattern expanded to zoom 3, x 1, y 2.
            Assert.Contains(fx.Url("/3/1/2.png?token=forged"), File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valdetra", "Gmap", "GmapLog.txt")));

            // Without the token the server answers, so a real GMapImage comes back rather than the
            // placeholder.
            provider.SetUrlFormat(fx.Url("/{0}/{1}/{2}.png"));
            Assert.IsType<GMapImage>(provider.GetTileImage(new GPoint(1, 2), 3));
            Assert.NotSame(placeholder, provider.GetTileImage(new GPoint(1, 2), 3));
        }

        [Fact]
        public void ProviderSettingsRoundTripThroughTheIniFile()
        {
            // A unique temporary ini file keeps this round trip apart from the shared settings
            // file.
            string ini = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            // Under SetCulture("SPA") the decimal separator is a comma, as is the bounds' separator.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // es-ES uses a comma as the decimal separator, so the save and load must not depend on
            // the host culture to keep 46.5 and the other bounds intact.
            CultureInfo.CurrentCulture = new CultureInfo("es-ES");
            MapProviderHandler handler = new MapProviderHandler();
            handler.Init();
            handler.UpdateMapProviderInfo((int)GMapForm.ProviderID.Google, "", "", "google-key");
            handler.UpdateMapProviderInfo((int)GMapForm.ProviderID.MapBox, "", "", "mapbox-key");
            handler.UpdateMapProviderInfo((int)GMapForm.ProviderID.Here, "", "", "here-id");
            // The bounds are given in the order top, left, bottom, right, matching the fields
            // compared after loading.
            handler.UpdateMapProviderInfo((int)GMapForm.ProviderID.Configurable2, "Local", fx.Url("/{0}/{1}/{2}.png"), "", 46.5, 14.25, 45.5, 16.75);
            try
            {
                handler.SaveToIniFile(ini);
                MapProviderHandler loaded = new MapProviderHandler();
                loaded.Init();
                loaded.LoadFromInIFile(ini);

                Assert.Equal("google-key", loaded.GetMapProvider((int)GMapForm.ProviderID.Google).sActivationKey);
                Assert.Equal("mapbox-key", loaded.GetMapProvider((int)GMapForm.ProviderID.MapBox).sActivationKey);
                Assert.Equal("here-id", loaded.GetMapProvider((int)GMapForm.ProviderID.Here).sActivationKey);
                MapProviderEditFormInfo custom = loaded.GetMapProvider((int)GMapForm.ProviderID.Configurable2);
                // A loaded custom provider also comes back with the AlwaysAvailable status.
                Assert.Equal(new object[] { "Local", fx.Url("/{0}/{1}/{2}.png"), 46.5, 14.25, 45.5, 16.75, (int)MapProviderEditFormInfo.ActiveStatus.AlwaysAvailable },
                    new object[] { custom.sDisplayName, custom.sUrl, custom.dTop, custom.dLeft, custom.dBottom, custom.dRight, custom.iStatus });
                // The first custom provider was never set, so it loads with an empty URL.
                Assert.Equal("", loaded.GetMapProvider((int)GMapForm.ProviderID.Configurable).sUrl);
            }
            finally
            {
                // Restores the culture and removes the file even when an assertion fails, so later
                // tests are unaffected.
                CultureInfo.CurrentCulture = culture;
                File.Delete(ini);
            }
        }

        [Fact]
        public void EditorSavesEachCustomProvidersOwnBoundsAndOnlyNumericOnes()
        {
            MapProviderHandler handler = new MapProviderHandler();
            handler.Init();
            handler.UpdateMapProviderInfo((int)GMapForm.ProviderID.Configurable, "Local", fx.Url("/{0}/{1}/{2}.png"), "", 46.5, 14.25, 45.5, 16.75);
            MapProviderEditForm editor = null;
            Drive(() =>
            {
                editor = new MapProviderEditForm();
                editor.SetMapProviderHandler(handler);
                editor.ShowDialog();
            }, form =>
            {
                ListBox list = Find<ListBox>(form, "ListBoxMapProviders");
                CheckBox bounds = Find<CheckBox>(form, "CheckBoxUserDefinedBounds");
                // The first provider's bounds shown, then hidden, stay out of the second one.
                list.SelectedIndex = (int)GMapForm.ProviderID.Configurable;
                bounds.Checked = true;
                bounds.Checked = false;
                list.SelectedIndex = (int)GMapForm.ProviderID.Configurable2;
                Find<TextBox>(form, "TextBoxCustomName").Text = "Other";
                // A word in a bounds box is no bound, and leaving the provider does not fail.
                bounds.Checked = true;
                Find<TextBox>(form, "TextBoxTop").Text = "north";
                list.SelectedIndex = (int)GMapForm.ProviderID.Configurable;
                Click(form, "ButtonCancel");
            });
            // The assertions expect the edits made before ButtonCancel to be in the handler
            // returned here.
            editor.GetProviderHandler(ref handler);

            MapProviderEditFormInfo first = handler.GetMapProvider((int)GMapForm.ProviderID.Configurable), second = handler.GetMapProvider((int)GMapForm.ProviderID.Configurable2);
            Assert.Equal(new[] { 46.5, 14.25, 45.5, 16.75 }, new[] { first.dTop, first.dLeft, first.dBottom, first.dRight });
            Assert.Equal("Other", second.sDisplayName);
            // The word "north" is not saved as a bound, and the first provider's bounds did not
            // carry over, so all four stay zero.
            Assert.Equal(new[] { 0.0, 0.0, 0.0, 0.0 }, new[] { second.dTop, second.dLeft, second.dBottom, second.dRight });
        }

        [Fact]
        public void AuthorizationAssistantPutsTheServersTokenIntoTheCustomUrl()
        {
            MapProviderHandler handler = new MapProviderHandler();
            handler.Init();
            handler.UpdateMapProviderInfo((int)GMapForm.ProviderID.Configurable, "Local", fx.Url("/{0}/{1}/{2}.png?token=old"), "");
            MapProviderEditForm editor = null;
            DialogResult result = DialogResult.None;
            // The callback runs for every form and state shown. Each branch checks the state, such
            // as an empty assistant URL, no list selection or a URL no longer ending in "=old", so
            // each step acts only once: open the assistant, fill it, then accept the editor.
            Drive(() =>
            {
                editor = new MapProviderEditForm();
                editor.SetMapProviderHandler(handler);
                result = editor.ShowDialog();
            }, form =>
            {
                if (form is FormAuthorizationAssistant && Find<TextBox>(form, "TextBoxUrl").Text == "")
                {
                    Find<TextBox>(form, "TextBoxUrl").Text = fx.Url("/token");
                    // The assistant takes one name=value pair per line.
                    Find<TextBox>(form, "TextBoxUserParam").Text = "user=me" + Environment.NewLine + "password=secret";
                    // Names the field in the server's response whose value becomes the new token.
                    Find<TextBox>(form, "TextBoxUserKeyWord").Text = "token";
                    Click(form, "ButtonOK");
                }
                else if (form == editor && Find<ListBox>(form, "ListBoxMapProviders").SelectedIndex < 0)
                {
                    Find<ListBox>(form, "ListBoxMapProviders").SelectedIndex = (int)GMapForm.ProviderID.Configurable;
                    Click(form, "ButtonAuthorizationAssist");
                }
                else if (form == editor && !Find<TextBox>(form, "TextBoxCustomUrl").Text.EndsWith("=old"))
                {
                    Click(form, "ButtonAccept");
                }
            });
            Assert.Equal(DialogResult.OK, result);
            editor.GetProviderHandler(ref handler);

            string url = handler.GetMapProvider((int)GMapForm.ProviderID.Configurable).sUrl;
            // Only the token value changes; the tile pattern and the "?token=" prefix stay.
            Assert.StartsWith(fx.Url("/{0}/{1}/{2}.png?token="), url);
            ConfigurableMapProvider02.Instance.SetUrlFormat(url);
            Assert.IsType<GMapImage>(ConfigurableMapProvider02.Instance.GetTileImage(new GPoint(0, 0), 1));
            // The server records request paths without the base URL, so the expected entry is the
            // URL with zoom 1, x 0, y 0 filled in and the base removed.
            Assert.Contains(url.Replace("{0}/{1}/{2}", "1/0/0").Substring(fx.Url("").Length), fx.Server.Requests);

            // The request body: one line needs no line break, a value may be empty.
            using (FormAuthorizationAssistant assistant = new FormAuthorizationAssistant())
            {
                // The private validator takes the text and fills its second argument with the
                // query string. The args array lets the filled value be read back after Invoke,
                // and null stands for invalid input.
                MethodInfo parse = typeof(FormAuthorizationAssistant).GetMethod("ParameterInputFormatIsValid", BindingFlags.NonPublic | BindingFlags.Instance);
                Func<string, string> body = input =>
                {
                    object[] args = { input, "" };
                    return (bool)parse.Invoke(assistant, args) ? (string)args[1] : null;
                };
                Assert.Equal("?user=me", body("user=me"));
                // Pairs are joined with '&' after a leading '?', an empty value is kept as
                // "password=", and the space in a value is escaped as %20.
                Assert.Equal("?user=me&password=&scope=a%20b", body("user=me" + Environment.NewLine + "password=" + Environment.NewLine + "scope=a b"));
                // A line without '=' and an empty input are both rejected.
                Assert.Null(body("user"));
                Assert.Null(body(""));
            }
        }

        [Fact]
        public async Task ExportWritesTheStitchedImageItsCornersAndAWorldFile()
        {
            const int z = 12;
            ConfigurableMapProvider01.Instance.SetUrlFormat(fx.Url("/{0}/{1}/{2}.png"));
            GMapImageExport export = new GMapImageExport(z) { CurrentMapProvider = ConfigurableMapProvider01.Instance, oCulture = CultureInfo.InvariantCulture };
            // Corners are given as top latitude, left longitude, bottom latitude, right longitude,
            // the same order the tile indices below are taken from.
            export.CalSize(45.52, 15.49, 45.45, 15.58);
            long x0 = TileX(15.49, z), y0 = TileY(45.52, z), x1 = TileX(15.58, z), y1 = TileY(45.45, z);
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string image = Path.Combine(folder, "area.jpg");
            Directory.CreateDirectory(folder);
            try
            {
                // Export2 downloads the tiles as rows of bitmaps, which StitchImagesAsync then
                // joins into one image.
                List<List<Bitmap>> tiles = await export.Export2(null, CancellationToken.None);
                await export.StitchImagesAsync(tiles, null, CancellationToken.None);
                // SaveImage returns the written path, while SaveCoordinates and SaveWorldFile
                // return an empty string on success.
                Assert.Equal(image, export.SaveImage(image, ".jpg"));
                Assert.Equal("", export.SaveCoordinates(image));
                Assert.Equal("", export.SaveWorldFile(image, ".jgw"));

                using (Bitmap saved = new Bitmap(image))
                {
                    // The image is exactly the tile range times 256 px. Columns 2224 to 2225 at
                    // zoom 12 give 512 px of width, for example.
                    Assert.Equal(new Size((int)(x1 - x0 + 1) * 256, (int)(y1 - y0 + 1) * 256), saved.Size);
                    Assert.Equal(ImageFormat.Jpeg, saved.RawFormat);
                    // Pixel (286, 286) lies in the second column and second row of tiles. The
                    // summed channel difference is allowed up to 12 because JPEG is lossy.
                    Color expected = TileServer.Server.TileColor(z, x0 + 1, y0 + 1), pixel = saved.GetPixel(256 + 30, 256 + 30);
                    Assert.InRange(Math.Abs(expected.R - pixel.R) + Math.Abs(expected.G - pixel.G) + Math.Abs(expected.B - pixel.B), 0, 12);
                }
                // The six world-file lines are read with the invariant culture because oCulture
                // was set to it.
                double[] world = File.ReadAllLines(Path.Combine(folder, "area.jgw")).Select(l => double.Parse(l, CultureInfo.InvariantCulture)).ToArray();
                // X pixel size in degrees: 360 / 4096 / 256 ≈ 0.000343 at zoom 12.
                Assert.Equal(360.0 / (1 << z) / 256, world[0], 12);
                // Both rotation terms are zero.
                Assert.Equal(new[] { 0.0, 0.0 }, world.Skip(1).Take(2));
                // Y pixel size is the image's latitude span divided by its height, which is
                // negative because rows run southward.
                Assert.Equal((TileLat(y1 + 1, z) - TileLat(y0, z)) / ((y1 - y0 + 1) * 256), world[3], 12);
                // The origin is the west edge of the first column and the north edge of the first
                // row.
                Assert.Equal(TileLng(x0, z), world[4], 9);
                Assert.Equal(TileLat(y0, z), world[5], 9);
                // Only the first line of the corner file is checked: its label field and its
                // latitude field.
                string[] corner = File.ReadAllLines(Path.Combine(folder, "area.txt"))[0].Split(',');
                Assert.Equal("BR", corner[0]);
                Assert.Equal(TileLat(y0, z), double.Parse(corner[1], CultureInfo.InvariantCulture), 9);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task TerrainSaveFromTheDialogWritesTheServersHeightsInUtm()
        {
            SetCustomUrl(fx.Url("/terrain/{0}/{1}/{2}.png"));
            bool saveClicked = false, saved = false;
            string path = null;
            // The culture is switched around the blocking dialog call, so the dialog and the
            // terrain.txt it writes run under es-ES.
            Drive(() =>
            {
                // terrain.txt takes the dialog's culture whatever the host's (SetCulture("SPA")).
                CultureInfo culture = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = new CultureInfo("es-ES");
                try
                {
                    path = new GMapService("0-Custom", "Terrain").ShowDlg(0, 45.5, 15.5, 12);
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
            }, form =>
            {
                // The flags make each button click happen once, even though the callback runs
                // repeatedly while the forms stay open.
                if (form is GMapForm && !saveClicked)
                {
                    saveClicked = true;
                    Click(form, "HighResSaveBtn");
                }
                else if (form is SaveForm && !saved)
                {
                    saved = true;
                    Click(form, "SaveBtn");
                }
                else if (form.GetType().Name == "MessageBoxForm")
                {
                    Click(form, "Yes");
                }
            });

            // The save writes terrain.png, a .pgw world file beside it, and a .txt file of points.
            Assert.EndsWith("terrain.png", path);
            Assert.True(File.Exists(Path.ChangeExtension(path, ".pgw")));
            string[] points = File.ReadAllLines(Path.ChangeExtension(path, ".txt"));
            using (Bitmap terrain = new Bitmap(path))
            {
                // Every tenth pixel of every tile, both ways: 26 x 26 points a tile.
                Assert.Equal(terrain.Width / 256 * (terrain.Height / 256) * 26 * 26, points.Length);
            }
            // Checks a sample of the points, one in every 97.
            foreach (string point in points.Where((p, i) => i % 97 == 0))
            {
                // After the leading field, each line holds easting, northing and height, written
                // with invariant decimals despite the es-ES culture.
                double[] v = point.Split(' ').Skip(1).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                // By reflection: outside an AppDomain the test host's own System.ValueTuple won't bind
                // GeographicLib's tuple-returning signature.
                object position = typeof(UTMUPS).GetMethods().First(m => m.Name == "Reverse" && m.GetParameters().Length == 5).Invoke(null, new object[] { 33, true, v[0], v[1], false });
                Func<string, double> item = name => (double)position.GetType().GetField(name).GetValue(position);
                Assert.Equal(TileServer.Server.Height(item("Item1"), item("Item2")), v[2], 0.2);
            }

            // MapTiler's terrain tiles are 512 pixels, their colours base 256 all the same.
            GMapImageExport maptiler = new GMapImageExport(10) { CurrentMapProvider = MapTilerTerrainMapProvider.Instance, oCulture = CultureInfo.InvariantCulture };
            // Equal corners select a single tile.
            maptiler.CalSize(45.5, 15.5, 45.5, 15.5);
            using (Bitmap tile = new Bitmap(512, 512))
            {
                using (Graphics g = Graphics.FromImage(tile))
                {
                    g.Clear(Color.FromArgb(1, 134, 160));
                }
                path = await maptiler.SaveTerrain(new List<List<Bitmap>> { new List<Bitmap> { tile } }, null, CancellationToken.None);
            }
            // Every point of this single-colour tile must have a height of 0 in its fourth field.
            Assert.All(File.ReadAllLines(Path.ChangeExtension(path, ".txt")), p => Assert.Equal(0, double.Parse(p.Split(' ')[3], CultureInfo.InvariantCulture), 6));
        }

        [Fact]
        public void CalSizeGivesTheInclusiveTileRangeOfEitherCornerOrder()
        {
            // At zoom 3 there are 8 tiles per axis. Longitudes -30 to 60 fall in columns 3 to 5,
            // and latitudes 50 to -20 fall in rows 2 to 4, which gives 3 x 3 = 9 tiles.
            GMapImageExport export = new GMapImageExport(3) { CurrentMapProvider = ConfigurableMapProvider01.Instance };
            export.CalSize(50, 60, -20, -30);
            Assert.Equal(new[] { 3, 3, 9 }, new[] { export.XCellNumber, export.YCellNumber, export.CellNumber });
            // Size grows with the tile count: 9 tiles give 1.62 and one tile gives 0.18.
            Assert.Equal(1.62, export.Size, 9);

            // Swapping the corners gives the same inclusive range.
            export.CalSize(-20, -30, 50, 60);
            Assert.Equal(9, export.CellNumber);

            export.CalSize(50, 60, 50, 60);
            Assert.Equal(1, export.CellNumber);
            Assert.Equal(0.18, export.Size, 9);
        }

        [Fact]
        public void EveryProviderNameReadsBackAsItsIdAndUnknownNamesGiveHereCode()
        {
            // Every ProviderID must survive the trip from id to name and back.
            foreach (GMapForm.ProviderID id in Enum.GetValues(typeof(GMapForm.ProviderID)))
            {
                Assert.Equal((int)id, MapProviderHandler.ProviderIdFromName(MapProviderHandler.ProviderNameFromId((int)id)));
            }
            // "USGS topo" is also accepted as a name for Usgs.
            Assert.Equal((int)GMapForm.ProviderID.Usgs, MapProviderHandler.ProviderIdFromName("USGS topo"));
            // Null and unknown names fall back to HereCode, and an unknown id gives an empty name.
            Assert.Equal((int)GMapForm.ProviderID.HereCode, MapProviderHandler.ProviderIdFromName(null));
            Assert.Equal((int)GMapForm.ProviderID.HereCode, MapProviderHandler.ProviderIdFromName("OpenStreetMap"));
            Assert.Equal("", MapProviderHandler.ProviderNameFromId(42));
        }

        [Fact]
        public void OnlyIdZeroCanBeEmptyAndAnAreaNeedsHeightAndWidth()
        {
            // With id 0, a key and a display name do not stop the entry from counting as empty;
            // only a URL does.
            MapProviderEditFormInfo google = new MapProviderEditFormInfo(0) { sActivationKey = "key", sDisplayName = "name" };
            Assert.True(google.IsEmpty());
            google.sUrl = "url";
            Assert.False(google.IsEmpty());
            // An entry with id 8 is not empty even when nothing is set.
            Assert.False(new MapProviderEditFormInfo(8).IsEmpty());

            MapProviderEditFormInfo area = new MapProviderEditFormInfo(8);
            Assert.False(area.IsAreaDefined());
            area.dTop = 46;
            area.dBottom = 45;
            // Top and bottom alone do not define an area; setting right (with left still 0) gives
            // it a width and makes it defined.
            Assert.False(area.IsAreaDefined());
            area.dRight = 16;
            Assert.True(area.IsAreaDefined());
        }
    }
}

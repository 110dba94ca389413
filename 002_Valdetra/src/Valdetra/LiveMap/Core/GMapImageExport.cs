/*
 * Downloads every map tile in a latitude/longitude rectangle at one zoom level, copies the tiles
 * into a single bitmap, and writes that bitmap with a six-line world file; for terrain it also
 * writes a text file of elevation points. CalSize must run first, because it turns the two corners
 * into the inclusive tile range that every later method reads. Export2 fetches the tiles into a
 * list of columns. StitchProcessing copies them into oResult, which SaveImage and SaveWorldFile
 * both read, so stitching must finish before either runs. Callers set CurrentMapProvider and
 * oCulture before use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing.Imaging;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using Valdetra.LiveMap.Forms;

namespace Valdetra.LiveMap.Core
{
    public class GMapImageExport
    {
        #region "member variables"
        /// <summary>
        /// Inclusive tile index bounds set by CalSize; the export, stitch, save and terrain methods
        /// all iterate or project from them.
        /// </summary>
        private int minX;
        private int minY;
        private int maxX;
        private int maxY;
        /// <summary>
        /// Zoom level passed to every projection and tile request; it is fixed at construction.
        /// </summary>
        private int resolution;
        /// <summary>
        /// Stitched image, null until StitchProcessing allocates it; SaveImage and SaveWorldFile
        /// read it.
        /// </summary>
        private Bitmap oResult;
        /// <summary>
        /// The constructor sets this to PNG and nothing shown changes it, so SaveTerrain takes its
        /// PNG branch.
        /// </summary>
        private ImageFormat imageSaveFormat;
        public GMapProvider CurrentMapProvider;
        /// <summary>
        /// Culture used to format numbers in the coordinate, world and terrain files; if left null,
        /// ToString falls back to the current culture.
        /// </summary>
        public CultureInfo oCulture;
        #endregion "member variables"

        #region "properties"
        /// <summary>
        /// Tile grid dimensions from CalSize; CellNumber is XCellNumber times YCellNumber.
        /// </summary>
        public int CellNumber { get; private set; }

        public int XCellNumber { get; private set; }

        public int YCellNumber { get; private set; }

        /// <summary>
        /// Linear estimate of 0.18 per tile, computed in CalSize.
        /// </summary>
        public double Size { get; private set; }
        #endregion "properties"

        #region "constructors"

        public GMapImageExport(int resolution)
        {
            this.resolution = resolution;
            this.imageSaveFormat = ImageFormat.Png;
        }
        #endregion "constructors"

        #region "member functions"
        /// <summary>
        /// Converts both corners to pixel coordinates at the current zoom, then to tile indices,
        /// and sorts them so the corners may be given in any order. Example: corner tiles (10,7)
        /// and (8,9) give minX 8, maxX 10, minY 7, maxY 9, a 3 by 3 grid, CellNumber 9 and Size
        /// 9/100*18 = 1.62.
        /// </summary>
        public void CalSize(double latStart, double lonStart, double latEnd, double lonEnd)
        {
            PointLatLng lt = new PointLatLng(latStart, lonStart);
            GPoint tileLocationStart = new GPoint(CurrentMapProvider.Projection.FromLatLngToPixel(lt, resolution).X, CurrentMapProvider.Projection.FromLatLngToPixel(lt, resolution).Y);
            tileLocationStart = CurrentMapProvider.Projection.FromPixelToTileXY(tileLocationStart);

            PointLatLng rb = new PointLatLng(latEnd, lonEnd);
            GPoint tileLocationEnd = new GPoint(CurrentMapProvider.Projection.FromLatLngToPixel(rb, resolution).X, CurrentMapProvider.Projection.FromLatLngToPixel(rb, resolution).Y);
            tileLocationEnd = CurrentMapProvider.Projection.FromPixelToTileXY(tileLocationEnd);

            minX = (int)Math.Min(tileLocationStart.X, tileLocationEnd.X);
            maxX = (int)Math.Max(tileLocationStart.X, tileLocationEnd.X);
            minY = (int)Math.Min(tileLocationStart.Y, tileLocationEnd.Y);
            maxY = (int)Math.Max(tileLocationStart.Y, tileLocationEnd.Y);

            XCellNumber = maxX - minX + 1;
            YCellNumber = maxY - minY + 1;
            CellNumber = XCellNumber * YCellNumber;

            // Dividing by 100.0 forces floating-point division, so fewer than 100 tiles still give
            // a nonzero size.
            Size = (CellNumber / 100.0) * 18;
        }

        /// <summary>
        /// Returns the pixel area between two points at the current zoom, independent of tile
        /// boundaries, so it does not need CalSize. Example: points 1000 px apart horizontally and
        /// 600 px vertically give 600000; long keeps large areas from overflowing.
        /// </summary>
        public long CalPixels(PointLatLng start, PointLatLng end)
        {
            GPoint tls = new GPoint(CurrentMapProvider.Projection.FromLatLngToPixel(start, resolution).X, CurrentMapProvider.Projection.FromLatLngToPixel(start, resolution).Y);

            GPoint trs = new GPoint(CurrentMapProvider.Projection.FromLatLngToPixel(end, resolution).X, CurrentMapProvider.Projection.FromLatLngToPixel(end, resolution).Y);

            long sizeX = Math.Abs(tls.X - trs.X);
            long sizeY = Math.Abs(tls.Y - trs.Y);

            return sizeX * sizeY;
        }

        /// <summary>
        /// Fetches each tile in the CalSize range on a pool thread and returns a list of columns:
        /// the outer index is x minus minX and the inner index is y minus minY. StitchProcessing
        /// and SaveTerrain index the result with that layout.
        /// </summary>
        public Task<List<List<Bitmap>>> Export2(ProgressForm oProgressForm, CancellationToken ct)
        {

            //to show progress on main form
            var progress = new Progress<int>(percent =>
            {
                if (oProgressForm != null)
                {
                    oProgressForm.UpdateDownloadProgress(percent);
                }
            });

            // Equals CellNumber and serves as the percent denominator. Example: with 9 tiles, the
            // third tile reports 3/9, truncated to 33.
            int iTotalBitmaps = (1 + Math.Abs(maxX - minX)) * (1 + Math.Abs(maxY - minY));
            int iCounter = 0;
            return Task.Run(() =>
            {
                List<List<Bitmap>> input = new List<List<Bitmap>>();

                for (long x = minX; x <= maxX; ++x)
                {
                    List<Bitmap> inputinner = new List<Bitmap>();
                    for (long y = minY; y <= maxY; ++y)
                    {
                        // Cancellation is checked before each tile. Throwing faults the returned
                        // task, and the tiles already fetched are not returned.
                        if (ct.IsCancellationRequested)
                        {
                            throw new OperationCanceledException("export cancelled by user");
                        }
                        GPoint tileLocationStart = new GPoint(x, y);
                        GMapImage gMapImage = CurrentMapProvider.GetTileImage(tileLocationStart, resolution) as GMapImage;


                        // Copies the tile into a new Bitmap, so the list holds its own images
                        // rather than the provider's image objects.
                        System.Drawing.Bitmap oBitmap = new System.Drawing.Bitmap(gMapImage.Img);
                        inputinner.Add(oBitmap);

                        iCounter++;
                        double fraction = ((double)iCounter) / iTotalBitmaps;
                        int percent = (int)(100 * fraction);

                        ((IProgress<int>)progress).Report(percent);
                    }

                    input.Add(inputinner);
                }

                return input;
            });
        }

        /// <summary>
        /// Writes each tile index with the latitude/longitude of its origin pixel to a fixed
        /// image.jgw file under the common application data folder, overwriting any earlier file.
        /// File.Create throws if the subfolders do not exist. Numbers here use the current culture,
        /// not oCulture.
        /// </summary>
        public void CalPixelLatLongs()
        {
            FileStream fs = File.Create(Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),"Valdetra"),"Gmap"),"image.jgw"));
            StreamWriter sw = new StreamWriter(fs);
            sw.Write("# OBJ File generated by Sam ExampleIndexing");
            sw.WriteLine();
            for (long x = minX; x <= maxX; ++x)
            {
                for (long y = minY; y <= maxY; ++y)
                {
                    GPoint tileLocationStart = new GPoint(x, y);
                    tileLocationStart = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocationStart);
                    PointLatLng tls = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocationStart, resolution);
                    sw.Write("tile number:"+x.ToString()+","+y.ToString());
                    sw.WriteLine();
                    sw.Write("Lat:" + tls.Lat.ToString() + ", Lng:" + tls.Lng.ToString());
                    sw.WriteLine();
                }
            }
            sw.Flush();
            fs.Flush();
            sw.Close();
            fs.Close();
        }

        /// <summary>
        /// Writes four labelled lines to a .txt file that shares the given path's name. Each line
        /// holds the latitude/longitude of the origin of a corner tile in the range, so the maxX
        /// and maxY corners are the origins of the last tiles rather than their far edges. Returns
        /// an empty string on success, or a message naming the step that failed.
        /// </summary>
        public string SaveCoordinates(string path)
        {
            string error = String.Empty;
            FileInfo oFileInfo = new FileInfo(path);
            string outputFilename = this.CreateOutputFileName(oFileInfo, ".txt");

            FileStream fs = null;
            try
            {
                fs = File.Create(outputFilename);
            }
            catch (Exception except)
            {
                error = "create " + outputFilename + " : " + except.Message;
                return error;
            }
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(fs);
            }
            catch (Exception except)
            {
                error = "stream " + fs.Name + " : " + except.Message;
                return error;
            }

            // The origin of tile (minX, minY) is written under the label BR.
            GPoint tileLocation1 = new GPoint(minX, minY);
            GPoint tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocation1);
            PointLatLng br = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);
            try
            {
                sw.Write("BR," + br.Lat.ToString(oCulture) + "," + br.Lng.ToString(oCulture));
                sw.WriteLine();

                tileLocation1 = new GPoint(minX, maxY);
                tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocation1);
                PointLatLng tr = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);
                sw.Write("TR," + tr.Lat.ToString(oCulture) + "," + tr.Lng.ToString(oCulture));
                sw.WriteLine();

                tileLocation1 = new GPoint(maxX, maxY);
                tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocation1);
                PointLatLng tl = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);
                sw.Write("TL," + tl.Lat.ToString(oCulture) + "," + tl.Lng.ToString(oCulture));
                sw.WriteLine();

                tileLocation1 = new GPoint(maxX, minY);
                tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocation1);
                PointLatLng bl = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);
                sw.Write("BL," + bl.Lat.ToString(oCulture) + "," + bl.Lng.ToString(oCulture));
                sw.WriteLine();

            }
            catch (Exception except)
            {
                error = "write " + fs.Name + " : " + except.Message;
                return error;
            }
            finally
            {
                sw.Flush();
                sw.Close();
            }

            return error;


        }

        /// <summary>
        /// Writes the six world-file lines for the stitched image: x pixel size, two zero rotation
        /// terms, y pixel size, then the longitude and latitude of the reference point. Indices
        /// maxX+1 and maxY+1 give the origin of the tile just past the range, which is the far edge
        /// of the stitched image. Returns an empty string or an error message.
        /// </summary>
        public string SaveWorldFile(string path, string extension)
        {
            string error = String.Empty;

            GPoint tileLocation1 = new GPoint(maxX+1, minY);
            GPoint tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocation1);
            PointLatLng tl = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);

            GPoint tileLocation0 = new GPoint(minX, minY);
            tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocation0);
            PointLatLng br = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);

            GPoint tileLocation2br = new GPoint(maxX + 1,maxY + 1);
            tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocation2br);
            PointLatLng tr = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);

            GPoint tileLocationbl = new GPoint(minX, maxY+1);
            tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocationbl);
            PointLatLng bl = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);


            FileInfo oFileInfo = null;

            try
            {
                oFileInfo = new FileInfo(path);
            }
            catch (Exception except)
            {
                error = "create " + path + " : " + except.Message;
                return error;
            }

            string outputFilename = this.CreateOutputFileName(oFileInfo, extension);

            FileStream fs = null;
            try
            {
                fs = File.Create(outputFilename);
            }
            catch (Exception except)
            {
                error = "stream " + outputFilename + " : " + except.Message;
                return error;
            }
            StreamWriter sw = new StreamWriter(fs);
            try
            {
                // br is the origin of tile (minX, minY) and tr is the origin of tile (maxX+1,
                // maxY+1). Example: 3 tiles spanning 0.6 degrees of longitude in a 768-px-wide
                // image give 0.6/768 = 0.00078125 degrees per pixel. In the Mercator tile scheme
                // tile Y grows southward, so the latitude step on the fourth line comes out
                // negative.
                sw.Write(((tr.Lng - br.Lng) / this.oResult.Width ).ToString(oCulture));
                sw.WriteLine();
                sw.Write("0");
                sw.WriteLine();
                sw.Write("0");
                sw.WriteLine();
                sw.Write(((tr.Lat - br.Lat) / this.oResult.Height ).ToString(oCulture));
                sw.WriteLine();
                sw.Write(br.Lng.ToString(oCulture));
                sw.WriteLine();
                sw.Write(br.Lat.ToString(oCulture) );
                sw.WriteLine();



            }
            catch (Exception except)
            {
                error = "write " + fs.Name + " : " + except.Message;
                return error;
            }
            finally
            {
                sw.Flush();
                sw.Close();
            }

            return error;
        }

        /// <summary>
        /// Runs StitchProcessing on a pool thread, with a progress sink created on the caller's
        /// context so that stitch percentages reach the form. A cancellation or other exception
        /// propagates out of the await.
        /// </summary>
        public async Task StitchImagesAsync(List<List<Bitmap>> input, ProgressForm oPF, CancellationToken ct)
        {
            

            //to show progress on main form
            var progress = new Progress<int>(percent =>
            {
                if (oPF != null)
                {
                    oPF.UpdateStitchProgress(percent);
                }
            });

            await Task.Run(() =>
            {
                StitchProcessing(progress, input, ct);

            });
        }

        /// <summary>
        /// Allocates oResult as (columns × tile size) by (rows × tile size) and copies each tile
        /// pixel by pixel to offset (i·size, j·size). Example: a 3 by 2 grid of 256-px tiles gives
        /// a 768 × 512 image, and tile [2][1] starts at (512, 256). Every column is taken to have
        /// as many tiles as the first, as Export2 produces. Cancellation is checked after each
        /// tile, so a cancel leaves oResult partly filled.
        /// </summary>
        public void StitchProcessing(IProgress<int> progress, List<List<Bitmap>> input, CancellationToken ct)
        {
            int counter = 0;
            int ofTotal = input.Count * input[0].Count;
            // The tile edge comes from the provider, not from the bitmaps, so the fetched tiles
            // must match it.
            int iRasterSize = GetRasterSize();
            this.oResult = new System.Drawing.Bitmap(input.Count * iRasterSize, input[0].Count * iRasterSize);
            for (int i = 0; i < input.Count; ++i)
                for (int j = 0; j < input[0].Count; ++j)
                {
                    // The loops use each tile's own size; a smaller tile leaves the rest of its
                    // cell at the new bitmap's default transparent black.
                    for (int l = 0; l < input[i][j].Width; ++l)
                        for (int k = 0; k < input[i][j].Height; ++k)
                        {
                            this.oResult.SetPixel((i * iRasterSize) + l, (j * iRasterSize) + k, input[i][j].GetPixel(l, k));
                        }
                    counter++;
                    if (ct.IsCancellationRequested)
                    {
                        throw new OperationCanceledException("export cancelled by user");
                    }
                    if (progress != null)
                    {
                        double fraction = (double)counter / ofTotal;
                        int percent = (int)(100 * fraction);
                        progress.Report(percent);
                    }
                }
        }

        /// <summary>
        /// Writes "v easting northing height" lines sampled from the tiles to terrain.txt in the
        /// fixed data folder, then stitches the tiles and saves the image and its world file.
        /// Returns SaveImage's result, which is the written path or an error text. File.Create
        /// throws if the folders do not exist.
        /// </summary>
        public async Task<string> SaveTerrain(List<List<Bitmap>> input, ProgressForm oPF, CancellationToken ct)
        {
            string imageFileName = String.Empty;
            double raster = GetRasterSize();

            string path = String.Empty;
            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valdetra");
            path = Path.Combine(path, "Gmap");
            path = Path.Combine(path, "terrain.txt");
            StreamWriter sw = new StreamWriter(File.Create(path));
            for (long x = minX; x <= maxX; ++x)
            {
                for (long y = minY; y <= maxY; ++y)
                {
                    // The four tile origins around tile (x,y), used with their names as they
                    // stand: bl is the tile's own origin, tr is the next tile in x, tl is the next
                    // tile in y, and br is the diagonal.
                    GPoint tileLocation1 = new GPoint(x + 1, y);
                    GPoint tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocation1);
                    PointLatLng tr = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);
                    GPoint tileLocation0 = new GPoint(x, y);
                    tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocation0);
                    PointLatLng bl = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);
                    GPoint tileLocation2br = new GPoint(x + 1, y + 1);
                    tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocation2br);
                    PointLatLng br = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);
                    GPoint tileLocationbl = new GPoint(x, y + 1);
                    tileLocation2 = CurrentMapProvider.Projection.FromTileXYToPixel(tileLocationbl);
                    PointLatLng tl = CurrentMapProvider.Projection.FromPixelToLatLng(tileLocation2, resolution);
                    // Samples every tenth pixel in each direction, so a 512-px tile yields 52 × 52
                    // = 2704 points.
                    for (int i = 0; i < input[(int)(x - minX)][(int)(y - minY)].Width; i = i + 10)
                        for (int j = 0; j < input[(int)(x - minX)][(int)(y - minY)].Height; j = j + 10)
                        {

                            // Per-pixel steps along the tile's y edge (dIncY, dIncX) and its x
                            // edge (dIncYtr, dIncXtr). Their combination from bl places each
                            // sample. Example: with raster 512 and a tile spanning 0.01 degrees of
                            // longitude, dIncXtr is about 0.0000195, so j = 100 moves about
                            // 0.00195 degrees.
                            double dIncY = (tl.Lat - bl.Lat ) / raster;
                            double dIncX = (tl.Lng - bl.Lng ) / raster;

                            double dIncYtr = (tr.Lat - bl.Lat ) / raster;
                            double dIncXtr = (tr.Lng - bl.Lng ) / raster;

                            double lat = 0;
                            double lon = 0;

                            lat = bl.Lat + j * dIncYtr +  i * dIncY;
                            lon = bl.Lng + j * dIncXtr + i * dIncX;


                            int R = input[(int)(x - minX)][(int)(y - minY)].GetPixel(j, i).R;
                            int G = input[(int)(x - minX)][(int)(y - minY)].GetPixel(j, i).G;
                            int B = input[(int)(x - minX)][(int)(y - minY)].GetPixel(j, i).B;
                            // Height is -10000 + (R·256² + G·256 + B)·0.1 whatever the tile
                            // size. Example: R=1, G=134, B=160 give 65536 + 34304 + 160 = 100000,
                            // times 0.1 is 10000, so the height is 0.
                            double height = -10000 + ((R * 256 * 256) + (G * 256) + B) * 0.1;
                            LatLngUTMConverter converter = new LatLngUTMConverter("WGS 84");
                            
                            sw.Write("v " + converter.ConvertLatLngToUtm(lat, lon).Easting.ToString(oCulture)+" "+ converter.ConvertLatLngToUtm(lat, lon).Northing.ToString(oCulture)+" "+ height.ToString(oCulture));
                            sw.WriteLine();
                        }
                }
            }
            sw.Flush();
            sw.Close();

            // A cancellation is re-raised as a new OperationCanceledException, and any other error
            // as a plain Exception that carries only the message.
            try
            {
                await StitchImagesAsync(input, oPF, ct);
            }
            catch (System.OperationCanceledException e)
            {
                throw new OperationCanceledException(e.Message);
            }
            catch(Exception e)
            {
                throw new Exception(e.Message);
            }
            string imageExtension = string.Empty;
            string worldFileExtension = string.Empty;
            if (this.imageSaveFormat == ImageFormat.Tiff)
            {
                imageExtension = ".tif";
                worldFileExtension = ".tfw";
            }
            else if (this.imageSaveFormat == ImageFormat.Png)
            {
                imageExtension = ".png";
                worldFileExtension = ".pgw";
            }
            // path still holds the terrain.txt location, so CreateOutputFileName turns it into
            // terrain.png and terrain.pgw in the same folder.
            imageFileName = this.SaveImage(path, imageExtension);
            this.SaveWorldFile(path, worldFileExtension);

            return imageFileName;
        }

        /// <summary>
        /// Saves oResult beside path with the extension replaced, as JPEG for ".jpg". Returns the
        /// written file name, or an EXPORT_ERROR message instead of throwing.
        /// </summary>
        public string SaveImage(string path, string extension)
        {
            FileInfo oFileInfo = new FileInfo(path);

            string outputFilename = this.CreateOutputFileName(oFileInfo, extension);

            try
            {
                oResult.Save(outputFilename, extension == ".jpg" ? ImageFormat.Jpeg : imageSaveFormat);
            }
            catch (Exception)
            {
                outputFilename = "EXPORT_ERROR: failed to save " + outputFilename + ".";
            }

            return outputFilename;
        }

        /// <summary>
        /// Fetches the first tile of the range and compares it with a placeholder not-found image;
        /// any exception counts as unavailable. minX and minY come from CalSize, so call that
        /// first.
        /// </summary>
        public bool IsAvailable()
        {

            GPoint tileLocation = new GPoint(minX, minY);
            bool res = false;
            try
            {
                object temp = GMap.NET.MapProviders.MapTilerMapProvider.Instance.GetPlaceHolderImageNotFound();
                res = !CurrentMapProvider.GetTileImage(tileLocation, resolution).Equals(temp);
            }
            catch
            {
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Tile edge in pixels: 512 only when the current provider is the terrain provider
        /// instance, compared by reference, and 256 otherwise.
        /// </summary>
        public int GetRasterSize()
        {
            int iRasterSize = 256;
            if (this.CurrentMapProvider == GMap.NET.MapProviders.MapTilerTerrainMapProvider.Instance)
            {
                iRasterSize = 512;
            }
            return iRasterSize;
        }
        #endregion "member functions"

        #region "private member functions"
        /// <summary>
        /// Replaces everything from the last dot of the full path with the extension; for example,
        /// map.jpg with ".pgw" gives map.pgw. A path with no dot makes LastIndexOf return -1 and
        /// Substring throw. A dot that appears only in a folder name cuts the path at that folder.
        /// </summary>
        private string CreateOutputFileName(FileInfo file, string extension)
        {
            int last = file.FullName.LastIndexOf('.');
            return file.FullName.Substring(0, last) + extension;
        }
        #endregion "private member functions"

    }
}

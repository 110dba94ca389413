/*
 * Lets the user pick an export zoom level at or above the map's own, previews what that export
 * costs, and then runs it. Each track bar move sets Resolution to MapResolution plus the bar
 * offset and rebuilds a GMapImageExport in update(). That exporter computes the tile count, size,
 * ground distance per pixel and point count for the area between TopLeftPoint and BottmRightPoint.
 * Save checks the size limit and imagery availability, asks for confirmation, then downloads with
 * a ProgressForm sharing this form's CancellationTokenSource. It then either stitches and saves a
 * JPEG with coordinates and a .jgw world file, or stores terrain data. ChosenDataPath and
 * DialogResult report the outcome, and the properties must be set before the form loads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Valdetra.LiveMap.Core;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.Projections;
using System.Drawing.Imaging;
using System.Threading;
using Valdetra.Common.Helpers;
using Valdetra.Common.Properties;
using System.Globalization;


namespace Valdetra.LiveMap.Forms
{
    /// <summary>
    /// Form to save the currently visible map section.
    /// </summary>
    public partial class SaveForm : Form
    {

        /// <summary>
        /// update reads latitude and longitude from both corners and combines them into a
        /// bottom-left corner to measure height and width.
        /// </summary>
        public PointLatLng TopLeftPoint { get; set; }
        public GMapForm.SourceType MapSourceType { get; set; }
        public PointLatLng BottmRightPoint { get; set; }
        /// <summary>
        /// Load does not derive this value, so the caller's value is used until the first track bar
        /// scroll.
        /// </summary>
        public int Resolution { get; set; }
        public int MapResolution { get; set; }
        /// <summary>
        /// Copied from the exporter's Size and shown with an "MB" suffix.
        /// </summary>
        public double ImageSize { get; set; }
        public int tileNumber { get; set; }
        public string DataLocation { get; set; }
        public string ChosenDataPath { get; set; }
        /// <summary>
        /// Caps the track bar at Math.Min(10, MaxTrackBar - MapResolution). For example,
        /// MapResolution 12 gives a maximum offset of 5, a range of 12..17; MapResolution 3 gives
        /// min(10, 14) = 10, a range of 3..13.
        /// </summary>
        public int MaxTrackBar { get; set; }
        public GMapProvider CurrentMapProvider { get; set; }
        /// <summary>
        /// Replaced on every update, so Save always uses the exporter that matches the current
        /// track bar position.
        /// </summary>
        private GMapImageExport oImageExporter;
        public long TotalPointsInCropArea { get; set; }
        /// <summary>
        /// Created fresh on each Save click and handed to the ProgressForm, whose cancel button
        /// cancels it.
        /// </summary>
        CancellationTokenSource oCTS;
        public CultureInfo oCulture { get; set; }

        /// <summary>
        /// Default Contsructor
        /// </summary>
        public SaveForm()
        {
            InitializeComponent();
            // The caller may overwrite this before the form loads.
            this.MaxTrackBar = 17; // this is the current zoom level
            this.CurrentMapProvider = null;
        }

        private void SaveForm_Load(object sender, EventArgs e)
        {
            SetUILocalizedStrings();
            // Builds the first exporter. SaveBtn_Click dereferences oImageExporter, so this must
            // run before Save can be clicked.
            update();
        }

        private void ResolutionTrackBar_Scroll(object sender, EventArgs e)
        {
            // The bar value is an offset; MapResolution 12 with the bar at 3 gives Resolution 15.
            Resolution = MapResolution + resolutionTrackBar.Value;
            update();
        }

        private async void SaveBtn_Click(object sender, EventArgs e)
        {
            // A new source per attempt keeps a token cancelled in an earlier attempt from
            // cancelling this one.
            oCTS = new CancellationTokenSource();
            // first, check that the areas the user wants to download is not too large
            if (oImageExporter.Size > 1000) // 1 GB
            {
                // the user is new wants to down load too much data. Abort.
                MessageBox.Show(String.Format(Resources.HighResSaveError));
                // Rejects areas whose exporter Size exceeds 1000 before any dialog or download.
                return;
            }

            // the user decides whether to go on without the image
            if (oImageExporter.IsAvailable() == false)
            {
                DialogResult result1 = MessageBox.Show(String.Format(Resources.ImageNotFoundWarning), Valdetra.Common.Properties.Resources.LiveMapsForm_MessageBox_TitleWarning, MessageBoxButtons.YesNo);
                // No stops here, before the confirmation prompt; Yes continues without the
                // imagery.
                if (result1 == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }

            // make sure the window is centering correctly with cache dialog
            using (new CenterWinDialog(this))
            {
                // confirm the user really wants to download the cache
                DialogResult result = MessageBox.Show(String.Format(Resources.HighResSaveWarningMessage,
                    oImageExporter.CellNumber, oImageExporter.Size), Resources.LiveMapsForm_MessageBox_TitleWarning, MessageBoxButtons.YesNo);

                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    // This form is disabled while the progress window is shown modelessly. Refresh
                    // paints the progress window before the awaited work starts.
                    this.Enabled = false;
                    ProgressForm oProgressForm = new ProgressForm(this.oCTS);
                    oProgressForm.Show(this);
                    oProgressForm.Refresh();
                    // create a progress bar so we can keep track of the progress. export asynchronously
                    oImageExporter.CurrentMapProvider = CurrentMapProvider;
                    List<List<Bitmap>> mapImages = null;

                    // The switch has only a default branch, so every source type, terrain
                    // included, downloads through Export2.
                    switch(MapSourceType)
                    {
                        default:
                            try
                            {
                                mapImages = await oImageExporter.Export2(oProgressForm, oCTS.Token);
                            }
                            catch (OperationCanceledException)
                            {
                                // Both catch paths call AbortSave, which clears ChosenDataPath and
                                // closes both windows, so the caller sees an empty path.
                                AbortSave(oProgressForm);
                                return; // dont do anything else, operation was cancelled
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(String.Format(Resources.LiveMapsForm_ExportError, ex.Message), Resources.LiveMapsForm_ExportErrorCaption);
                                AbortSave(oProgressForm);
                                return;
                            }
                            break;
                    }
                   

                    // This disables only this dialog's own Cancel button. The token still goes to
                    // StitchImagesAsync and SaveTerrain, so the progress window can still end
                    // those steps.
                    this.CancelBtn.Enabled = false; // for from here on out , we cannot cancel the task. to complicated to handle


                    if (MapSourceType != GMapForm.SourceType.stTerrain) // existing legacy code. dont break it
                    {
                        // With null or empty images, stitching is skipped but the save dialog
                        // still appears.
                        if (mapImages != null && mapImages.Count > 0)
                        {
                            // stitch the images together
                            try
                            {
                                await oImageExporter.StitchImagesAsync(mapImages, oProgressForm, oCTS.Token);
                            }
                            catch (OperationCanceledException)
                            {
                                AbortSave(oProgressForm);
                                return; // dont do anything else, operation was cancelled
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(String.Format(Resources.LiveMapsForm_ExportError, ex.Message), Resources.LiveMapsForm_ExportErrorCaption);
                                AbortSave(oProgressForm);
                                return;
                            }
                        }
                        // Closing this form does not end the handler; execution continues and
                        // shows the SaveFileDialog.
                        oProgressForm.Close();
                        this.Close(); // close this form
                        this.Enabled = true;

                        // get the currently visbile map and save it

                        TopMost = true;
                        // Both branches set done to true, so the loop body runs once. Dismissing
                        // the dialog leaves DialogResult and ChosenDataPath unchanged.
                        bool done = false;
                        using (SaveFileDialog saveFileDialog1 = new SaveFileDialog())
                        do
                        {
                            saveFileDialog1.InitialDirectory = DataLocation;
                            saveFileDialog1.FileName = "image.jpg";
                            saveFileDialog1.Filter = "JPeg Image|*.jpg";
                            saveFileDialog1.Title = Resources.LiveMapsForm_SaveDialog_SaveFileDialog_Title; // allow the user to save an image
                            saveFileDialog1.FilterIndex = 1;
                            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                string exportErrorMsg = string.Empty;
                                string outFilename = saveFileDialog1.FileName;
                                exportErrorMsg = oImageExporter.SaveImage(outFilename, ".jpg");
                                // SaveImage signals failure with a message containing
                                // "EXPORT_ERROR", while the next two calls signal failure with any
                                // non-empty string.
                                if (exportErrorMsg.Contains("EXPORT_ERROR"))
                                {
                                    MessageBox.Show(exportErrorMsg, Resources.LiveMapsForm_ExportErrorCaption);
                                    return;
                                }
                           
                                // save the coordinates and the world file
                                exportErrorMsg = oImageExporter.SaveCoordinates(outFilename);
                                if (exportErrorMsg.Length > 0)
                                {
                                    MessageBox.Show(String.Format(Resources.LiveMapsForm_ExportError, exportErrorMsg), Resources.LiveMapsForm_ExportErrorCaption);
                                    return;
                                }
                                // The world file is written beside the image with the .jgw
                                // extension.
                                exportErrorMsg = oImageExporter.SaveWorldFile(outFilename, ".jgw");
                                if (exportErrorMsg.Length > 0)
                                {
                                    MessageBox.Show(String.Format(Resources.LiveMapsForm_ExportError, exportErrorMsg), Resources.LiveMapsForm_ExportErrorCaption);
                                    return;
                                }

                                // Set only after the image, coordinates and world file all
                                // succeed; an early return leaves the previous value.
                                ChosenDataPath = outFilename;

                                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                                done = true;
                            }
                            else
                            {
                                done = true;
                            }
                        } while (done == false);

                    }
                    else // sound terrain streaming, record the stuff
                    {

                        try
                        {
                            // Terrain storage consumes the downloaded tiles directly and returns
                            // the path it wrote to.
                            ChosenDataPath = await oImageExporter.SaveTerrain(mapImages, oProgressForm, oCTS.Token); // keep the path of the saved data
                        }
                        catch (OperationCanceledException)
                        {
                            AbortSave(oProgressForm);
                            return; // dont do anything else, operation was cancelled
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(String.Format(Resources.LiveMapsForm_ExportError, ex.Message), Resources.LiveMapsForm_ExportErrorCaption);
                            AbortSave(oProgressForm);
                            return;
                        }

                        // Only a non-empty path closes both windows with OK. Otherwise the
                        // progress window stays open and this form is re-enabled.
                        if (!String.IsNullOrEmpty(ChosenDataPath))
                        {
                            this.DialogResult = System.Windows.Forms.DialogResult.OK;
                            oProgressForm.Close();
                            this.Close(); // close this form
                        }
                        this.Enabled = true;
                    }
                    CancelBtn.Enabled = false; // export job finished, dont allow the user to cancel anymore
                }
            }
        }

        /// <summary>
        /// Helper methods that terminate the export opration and reset the state of the form
        /// </summary>
        private void AbortSave(ProgressForm pf)
        {
            // Clearing the path before closing lets the caller tell an aborted export from a
            // finished one.
            ChosenDataPath = ""; // reset the current path
            pf.Close();
            this.Close();
            this.Enabled = true;
        }






        private void CancelBtn_Click(object sender, EventArgs e)
        {
            // Closes without exporting; ChosenDataPath keeps whatever value it already had.
            this.Close();
        }

        private double Truncate(double x, int decimalnumber)
        {
            // Cuts toward zero instead of rounding: Truncate(12.3456, 2) gives 1234.56, then 1234,
            // then 12.34.
            double temp = Math.Pow(10, decimalnumber);
            return Math.Truncate(x * temp) / temp;
        }

        /// <summary>
        /// Updates the Label that provides infomration about the map that is being saved.
        /// </summary>
        public void SetImageSizeLabel()
        {
            // "{0:n}" formats with the current culture's group separator and two decimals.
            ImageSizeLblVal.Text = String.Format("{0:n} MB", ImageSize);
        }

        /// <summary>
        /// Updates the Label that provides information about the map that is being saved.
        /// </summary>
        public void SetTileNumberLabel()
        {
            // "{0:n0}" adds group separators and drops decimals.
            TileNmbLblVal.Text = String.Format("{0:n0}", tileNumber);
        }

        private void update()
        {
            // create an image exporter
            oImageExporter = new GMapImageExport(this.Resolution);
            // The provider and culture must be assigned before CalSize, which fills Size,
            // CellNumber and the cell counts read below.
            oImageExporter.CurrentMapProvider = this.CurrentMapProvider;
            oImageExporter.oCulture = this.oCulture;

            // calculate the size of the image and the total number of tiles in the image
            oImageExporter.CalSize(this.TopLeftPoint.Lat, this.TopLeftPoint.Lng, this.BottmRightPoint.Lat, this.BottmRightPoint.Lng);
            ImageSize = oImageExporter.Size;
            tileNumber = oImageExporter.CellNumber;

            SetImageSizeLabel(); // update the image size label
            SetTileNumberLabel(); // update the tile number label

            // Recomputed on every update, so the range follows the current MapResolution and
            // MaxTrackBar.
            resolutionTrackBar.Maximum = Math.Min(10, MaxTrackBar - MapResolution);

            StartResolutionLabel.Text = MapResolution.ToString();
            EndResolutionLabel.Text = (MapResolution + resolutionTrackBar.Maximum).ToString();

            LatLngUTMConverter.LatLng topLeft = new LatLngUTMConverter.LatLng(this.TopLeftPoint.Lat, this.TopLeftPoint.Lng);
            // Bottom latitude with left longitude gives the corner shared by both edges. topLeft
            // to btmLeft measures height, and btmRight to btmLeft measures width.
            LatLngUTMConverter.LatLng btmLeft = new LatLngUTMConverter.LatLng(this.BottmRightPoint.Lat, this.TopLeftPoint.Lng);
            LatLngUTMConverter.LatLng btmRight = new LatLngUTMConverter.LatLng(this.BottmRightPoint.Lat, this.BottmRightPoint.Lng);

            // Edge distance is divided by rows times raster size, giving ground length per pixel,
            // then by 1000. For example, 256000 over 4 rows of 256 gives 250, then 0.25, which the
            // second branch shows as 250 M.
            double Latdistance = ((topLeft.distance(btmLeft) / ((double)oImageExporter.YCellNumber * oImageExporter.GetRasterSize())) / 1000);
            double Lngdistance = ((btmRight.distance(btmLeft) / ((double)oImageExporter.XCellNumber * oImageExporter.GetRasterSize())) / 1000);

            // Both axes must pass a threshold to use its unit. Above 5 shows whole KM, above .001
            // shows whole M, and anything else shows M with three decimals.
            if ((Lngdistance > 5) && (Latdistance > 5))
            {
                pixelsizeValue.Text = Truncate(Latdistance, 0).ToString() + " KM by " + Truncate(Lngdistance, 0).ToString() + " KM";
            }
            else if ((Lngdistance > .001) && (Latdistance > .001))
            {
                pixelsizeValue.Text = Truncate((Latdistance * 1000), 0).ToString() + " M by " + Truncate((Lngdistance * 1000), 0).ToString() + " M";
            }
            else
            {
                pixelsizeValue.Text = Truncate((Latdistance * 1000), 3).ToString() + " M by " + Truncate((Lngdistance * 1000), 3).ToString() + " M";
            }

            TotalPointsInCropArea = oImageExporter.CalPixels(this.TopLeftPoint, this.BottmRightPoint);
            // The point count comes from the exporter's own pixel calculation for the two corners
            // at the current resolution.
            NumPointsLblVal.Text = NumberToFormattedString(TotalPointsInCropArea);
        }

        /// <summary>
        /// Thresholds are strict, so exactly 1000000 gives "1000.0 thousand", while 2500000 gives
        /// "2.5 million". Values of 1000 or less are printed unscaled, and the float division
        /// limits precision on large counts.
        /// </summary>
        private string NumberToFormattedString(long value)
        {
            string scaleName = string.Empty;
            string dispValue = string.Empty;
            float result = 0;
            if ( value > 1000000000)
            {
                scaleName = "billion";
                result = (float)value / 1000000000;
            }
            else if(value > 1000000)
            {
                scaleName = "million";
                result = (float)value / 1000000;
            }
            else if(value > 1000)
            {
                scaleName = "thousand";
                result = (float)value / 1000;
            }
            else
            {
                scaleName = "";
                result = (float)value;
            }

            if(scaleName.Length > 0)
            {
                dispValue = String.Format(result.ToString("0.0") + " " + scaleName);
            }
            else
            {
                dispValue = value.ToString();
            }
            return dispValue;
        }


        /// <summary>
        /// Apply a UI resource to all UI elements contained on this form
        /// </summary>
        private void SetUILocalizedStrings()
        {
            // Replaces the designer's fixed texts with resource strings; it runs on Load, before
            // update fills the value labels.
            this.ResolutionLabel.Text = Resources.LiveMapsForm_SaveDialog_ResolutionLabel;
            this.SaveBtn.Text = Resources.LiveMapsForm_SaveDialog_SaveBtnText;
            this.CancelBtn.Text = Resources.LiveMapsForm_SaveDialog_CancelBtnText;
            this.TileNmbLbl.Text = Resources.LiveMapsForm_SaveDialog_NumTilesLabel;
            this.ImageSizeLbl.Text = Resources.LiveMapsForm_SaveDialog_ImageSizeLabel;
            this.PixelSizeLbl.Text = Resources.LiveMapsForm_SaveDialog_PixelSizeLabel;
            this.NumPointsLbl.Text = Resources.LiveMapsForm_SaveDialog_NumsPointInAreaLabel;
            this.Text = Resources.LiveMapsForm_SaveDialog_Title;
        }
    }
}

/*
 * Stand-in for the map library (GMap.NET): the WinForms map control. It paints the tiles of
 * MapProvider that cover the view around Position at Zoom (kept per provider, zoom and tile until
 * ReloadMap), then raises Paint so the form can draw over them. Dragging with the left button pans
 * while CanDragMap is set; the wheel zooms by one level within MinZoom..MaxZoom.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GMap.NET.Internals;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// A map control that, on each repaint, draws the provider's tiles covering the view centred on
    /// Position at Zoom, fetching each tile once through the cache until ReloadMap clears it. A
    /// left-button drag pans by moving Position, and each wheel notch changes Zoom by one. Zoom is
    /// clamped to MinZoom..MaxZoom only when it is set, so later changes to those bounds leave it
    /// where it is.
    /// </summary>
    public class GMapControl : UserControl
    {
        readonly TileCache cache = new TileCache();
        GMapProvider provider;
        PointLatLng position;
        int zoom = 1;
        Point dragFrom;

        public GMapControl()
        {
            DoubleBuffered = true;
            MinZoom = 1;
            MaxZoom = 17;
            CanDragMap = true;
        }

        public GMapProvider MapProvider
        {
            get { return provider; }
            set { provider = value; Invalidate(); }
        }

        public PointLatLng Position
        {
            get { return position; }
            set { position = value; Invalidate(); }
        }

        public int Zoom
        {
            get { return zoom; }
            set { zoom = Math.Min(Math.Max(value, MinZoom), MaxZoom); Invalidate(); }
        }

        public int MinZoom { get; set; }

        public int MaxZoom { get; set; }

        public bool CanDragMap { get; set; }

        /// <summary>
        /// World pixel at the control's top-left corner.
        /// </summary>
        GPoint Origin()
        {
            GPoint centre = provider.Projection.FromLatLngToPixel(position, zoom);
            return new GPoint(centre.X - Width / 2, centre.Y - Height / 2);
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            GPoint origin = Origin();
            return provider.Projection.FromPixelToLatLng(new GPoint(origin.X + x, origin.Y + y), zoom);
        }

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            GPoint origin = Origin();
            GPoint pixel = provider.Projection.FromLatLngToPixel(point, zoom);
            return new GPoint(pixel.X - origin.X, pixel.Y - origin.Y);
        }

        /// <summary>
        /// Forgets the tiles drawn so far and fetches them again.
        /// </summary>
        public void ReloadMap()
        {
            cache.Clear();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (provider != null)
            {
                PureProjection projection = provider.Projection;
                GPoint origin = Origin();
                long last = (1L << zoom) - 1;
                GPoint first = projection.FromPixelToTileXY(new GPoint(Math.Max(origin.X, 0), Math.Max(origin.Y, 0)));
                GPoint end = projection.FromPixelToTileXY(new GPoint(origin.X + Width - 1, origin.Y + Height - 1));
                for (long x = first.X; x <= Math.Min(end.X, last); x++)
                {
                    for (long y = first.Y; y <= Math.Min(end.Y, last); y++)
                    {
                        GPoint tile = new GPoint(x, y);
                        GMapImage image = cache.Get(provider.Id, zoom, tile, () => provider.GetTileImage(tile, zoom)) as GMapImage;
                        if (image != null && image.Img != null)
                        {
                            GPoint pixel = projection.FromTileXYToPixel(tile);
                            e.Graphics.DrawImage(image.Img, pixel.X - origin.X, pixel.Y - origin.Y, projection.TileSize, projection.TileSize);
                        }
                    }
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            dragFrom = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && CanDragMap && provider != null)
            {
                Position = FromLocalToLatLng(Width / 2 - (e.X - dragFrom.X), Height / 2 - (e.Y - dragFrom.Y));
                dragFrom = e.Location;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Zoom += Math.Sign(e.Delta);
            base.OnMouseWheel(e);
        }
    }
}

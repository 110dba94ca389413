/*
 * Shows a splash window with the module name, an optional trial marker and a slogan chosen from
 * the current culture. The window runs on its own STA thread so that it keeps repainting while the
 * caller's thread is busy. HideSplash closes it later from any thread. Failures in both calls are
 * swallowed so the splash never disturbs the caller.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Valdetra.Common.Views
{
    public partial class ValdetraSplashScreen : Window
    {
        static readonly string splashUriStr = "pack://application:,,,/Valdetra.Common;component/Resources/Splash.png";
        /// <summary>
        /// The only link between ShowSplash and HideSplash. It is set on the splash thread and
        /// cleared on close, so it is null before showing and after hiding.
        /// </summary>
        static ValdetraSplashScreen splashScreen = null;
        protected ValdetraSplashScreen(ValdetraSplashType type, bool bIsTrial = false)
        {
            InitializeComponent();

            SplashImage.Source = new BitmapImage(new Uri(splashUriStr));
            ModuleNameTB.Text = type.ToString();
            if (bIsTrial)
            {
                ModuleNameTB.Text += " - Trial Version";
            }
            Slogan.Text = GetLocalizedSlogan();
        }

        public static void ShowSplash(ValdetraSplashType type, bool bIsTrial = false)
        {
            try
            {
                // WPF windows need an STA thread. ShowDialog runs that thread's message loop until
                // the window closes, and then the thread ends.
                ManualResetEventSlim created = new ManualResetEventSlim();
                Thread th = new Thread(() =>
                {
                    try
                    {
                        splashScreen = new ValdetraSplashScreen(type, bIsTrial);
                        created.Set();
                        splashScreen.ShowDialog();
                    }
                    catch (Exception) { created.Set(); }
                })
                { CurrentCulture = Thread.CurrentThread.CurrentCulture };
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
                // Returns once the window exists, so that a HideSplash straight after finds it.
                created.Wait();
            }
            catch (Exception) { }
        }

        public static void HideSplash()
        {
            try
            {
                // The window belongs to the splash thread, so closing it has to go through that
                // thread's dispatcher. If the splash was never shown or is already hidden, the
                // null check turns this call into a no-op.
                splashScreen?.Dispatcher.Invoke(new Action(() =>
                {
                    splashScreen.Close();
                    splashScreen = null;
                }), DispatcherPriority.Background);
            }
            catch (Exception) { }
        }

        private string GetLocalizedSlogan()
        {
            string retStr = string.Empty;
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            // Matching on the "es-" or "hr-" prefix needs a regional culture such as "es-ES". A
            // neutral "es" culture falls through to English.
            if (ci.Name.StartsWith("es-"))
            {
                retStr = "Ingeniería de forma fácil";
            }
            else if (ci.Name.StartsWith("hr-"))
            {
                retStr = "Jednostavnije inženjerstvo";
            }
            else
            {
                retStr = "Engineering an Easier Way";
            }
            return retStr;
        }
    }
}

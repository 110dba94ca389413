/*
 * Shared by the live map tests: starts the tile server stand-in on a free 127.0.0.1 port, sends
 * every other web request through it as a proxy (so the fixed provider addresses fail here without
 * leaving the machine), drives modal WinForms dialogs, and at the end removes the files the tests
 * left under CommonApplicationData\Valdetra and puts back the provider settings file as it was.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using GMap.NET.MapProviders;
using Valdetra.LiveMap;

namespace Valdetra.Tests
{
    public class LiveMapFixture : IDisposable
    {
        public readonly TileServer.Server Server;
        private readonly int port;
        private readonly IWebProxy proxy = WebRequest.DefaultWebProxy;
        private readonly string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valdetra");
        private readonly bool rootExisted;
        private readonly HashSet<string> filesBefore;
        private readonly HashSet<string> foldersBefore;
        private readonly string settings;
        private readonly byte[] settingsBefore;

        public LiveMapFixture()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Server = new TileServer.Server(port);
            Server.Start();
            WebRequest.DefaultWebProxy = new WebProxy(Url(""), true);
            rootExisted = Directory.Exists(root);
            Directory.CreateDirectory(root);
            filesBefore = new HashSet<string>(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
            foldersBefore = new HashSet<string>(Directory.GetDirectories(root));
            ConfigurableMapProvider01.Instance.Init(GMapForm.IniFileName);
            settings = ConfigurableMapProvider01.Instance.sIniFileName;
            settingsBefore = File.Exists(settings) ? File.ReadAllBytes(settings) : null;
        }

        public string Url(string path)
        {
            return "http://127.0.0.1:" + port + path;
        }

        public void Dispose()
        {
            Server.Stop();
            // Images left to the finalizer while the test domain unloads crash Mono's GDI+.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            WebRequest.DefaultWebProxy = proxy;
            if (settingsBefore != null)
            {
                File.WriteAllBytes(settings, settingsBefore);
            }
            // Only what the tests added: other programs may use the folder at the same time.
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).Where(f => !filesBefore.Contains(f)))
            {
                File.Delete(file);
            }
            foreach (string folder in Directory.GetDirectories(root).Where(d => !foldersBefore.Contains(d) && !Directory.EnumerateFileSystemEntries(d).Any()))
            {
                Directory.Delete(folder);
            }
            if (!rootExisted && !Directory.EnumerateFileSystemEntries(root).Any())
            {
                Directory.Delete(root);
            }
        }

        /// <summary>
        /// The one thread all the tests' dialogs run on, as in the program, where one thread owns the
        /// message loop. It serves every test class and lives until the test run ends.
        /// </summary>
        private static readonly Control ui = StartUiThread();

        private static Control StartUiThread()
        {
            Control control = null;
            ManualResetEventSlim ready = new ManualResetEventSlim();
            Thread thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return control;
        }

        /// <summary>
        /// Runs show, which opens a modal dialog, on the UI thread while every 100 ms the top
        /// visible form goes to step; step must not block (Click posts its click). Fails after a
        /// minute.
        /// </summary>
        public static void Drive(Action show, Action<Form> step)
        {
            Exception failure = null;
            ui.Invoke(new Action(() =>
            {
                Stopwatch watch = Stopwatch.StartNew();
                using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    timer.Tick += (s, e) =>
                    {
                        Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                        if (failure == null && watch.Elapsed.TotalSeconds > 60)
                        {
                            failure = new TimeoutException("dialog still open: " + top?.GetType().Name);
                        }
                        if (failure != null && top != null)
                        {
                            top.Enabled = true;
                            top.Close();
                            return;
                        }
                        try
                        {
                            if (top != null)
                            {
                                step(top);
                            }
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                        }
                    };
                    timer.Start();
                    try
                    {
                        show();
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex;
                    }
                }
            }));
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static void Click(Form form, string button)
        {
            form.BeginInvoke(new Action(() =>
            {
                if (form.Visible)
                {
                    (form.Controls.Find(button, true).SingleOrDefault() as Button
                        ?? form.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == button)).PerformClick();
                }
            }));
        }
    }
}

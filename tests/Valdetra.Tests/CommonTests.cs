using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valdetra.Common.Data;
using Valdetra.Common.Services;
using Valdetra.LiveMap.Core;
using Valdetra.QLM.ViewModels;
using Xunit;

namespace Valdetra.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ServerNodeIsKeyedByIdAndComputerNameAndValidOnlyWhenComplete()
        {
            var node = new ServerNode("PC1", "id-1", "10.0.0.1");
            var moved = new ServerNode("PC1", "id-1", "10.0.0.9") { Status = ServerNodeStatus.Offline };
            var otherId = new ServerNode("PC1", "id-2", "10.0.0.1");
            var otherName = new ServerNode("PC2", "id-1", "10.0.0.1");

            Assert.True(node.Equals(moved));
            Assert.Equal(node.GetHashCode(), moved.GetHashCode());
            Assert.False(node.Equals(otherId));
            Assert.False(node.Equals(otherName));
            Assert.False(node.Equals(null));
            Assert.Single(new HashSet<ServerNode> { node, moved });

            Assert.True(node.IsValid());
            Assert.False(new ServerNode("", "id", "ip").IsValid());
            Assert.False(new ServerNode("pc", null, "ip").IsValid());
            Assert.False(new ServerNode("pc", "id", "").IsValid());
        }

        [Fact]
        public void ProxyIsUsedWhenEitherFlagIsSetWhateverTheValues()
        {
            Assert.False(new ProxySettings { Host = "proxy", User = "me" }.UseProxyServer);
            Assert.True(new ProxySettings { IsHostSet = true }.UseProxyServer);
            Assert.True(new ProxySettings { IsUserCredentialsSet = true }.UseProxyServer);
        }

        private interface IFoo { }
        private class Foo : IFoo { }

        [Fact]
        public void ServiceFactoryKeysByGenericArgumentReplacesAndRemoves()
        {
            var first = new Foo();
            var second = new Foo();
            ServiceFactory.Register<IFoo>(first);
            Assert.Same(first, ServiceFactory.Get<IFoo>());
            Assert.Null(ServiceFactory.Get<Foo>());

            ServiceFactory.Register<IFoo>(second);
            Assert.Same(second, ServiceFactory.Get<IFoo>());

            ServiceFactory.Unregister<IFoo>();
            Assert.Null(ServiceFactory.Get<IFoo>());
        }

        [Fact]
        public void LogFileFiltersByPriorityDropsRepeatedLinesAndFlushesPastTheThreshold()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            try
            {
                var log = new LogFile(path, LogFile.ePriority.eWarning);
                log.Write("too low", false, LogFile.ePriority.eInformation);
                log.Write("kept", false, LogFile.ePriority.eError);

                Assert.Equal(0, log.AddToBuffer(new[] { "debug" }, false, LogFile.ePriority.eDebug));
                Assert.Equal(1, log.AddToBuffer(new[] { "tile 1 failed" }, false, LogFile.ePriority.eWarning));
                Assert.Equal(1, log.AddToBuffer(new[] { "tile 1 failed" }, false, LogFile.ePriority.eError));
                Assert.Equal(2, log.AddToBuffer(new[] { "tile 2 failed" }, false, LogFile.ePriority.eError));

                log.FlushBuffer(2);
                Assert.DoesNotContain("tile 1 failed", File.ReadAllText(path));
                log.FlushBuffer(1);

                string[] lines = File.ReadAllLines(path).Where(l => l.Length > 0).ToArray();
                Assert.Contains("Event Log Started", lines[0]);
                Assert.Equal(new[] { "kept", "tile 1 failed", "tile 2 failed" }, lines.Skip(1));
                Assert.Equal(0, log.AddToBuffer(new string[0], false, LogFile.ePriority.eError));

                log.MinPriority = LogFile.ePriority.eDebug;
                log.Write("debug now", false, LogFile.ePriority.eDebug);
                Assert.Contains("debug now", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FeatureListCloseCommandRunsTheWindowsCloseAction()
        {
            int closed = 0;
            var model = new FeatureListViewModel(new List<string> { "Survey", "Terrain" }, () => closed++);

            model.CloseCommand.Execute(null);

            Assert.Equal(1, closed);
            Assert.Equal(new[] { "Survey", "Terrain" }, model.Features);
        }
    }
}

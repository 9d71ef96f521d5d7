using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Vectir.Plugins;
using VectirInterface;
using Xunit;

namespace PowerPoint.Tests
{
    /// <summary>The PowerPoint plug-in as the program's plug-in host loads and drives it, over the PowerPoint stand-in.</summary>
    public class PowerPointPluginTests : IDisposable
    {
        private const int PowerPointID = 10001;
        private const int RunSlideShow = 1, ExitSlideShow = 2, NextSlide = 3, PreviousSlide = 4, FirstSlide = 5, LastSlide = 6;
        private const int FileSink = 0, SlideSink = 1;
        private const int Files = 100, SlideNames = 101, SlideCount = 102, SlideIndex = 103, CurrentSlide = 104, LastSlideName = 105,
                          NextSlideName = 106, Progress = 107, SlideImage = 108;

        private readonly string presentationDir = Path.Combine(Path.GetTempPath(), "powerpoint-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<DataSourceDataWrapper> data = new List<DataSourceDataWrapper>();
        private readonly List<string> events = new List<string>();
        private readonly List<string> logs = new List<string>();
        private PluginManager manager;

        public PowerPointPluginTests()
        {
            Directory.CreateDirectory(presentationDir);
            // The stand-in reads a presentation as text: a slide a line, the line its title.
            File.WriteAllLines(Path.Combine(presentationDir, "talk.ppt"), new[] { "Welcome", "", "The plan\vin short", new string('x', 60) });
            File.WriteAllText(Path.Combine(presentationDir, "notes.txt"), "not a presentation");
            Register(true);
        }

        public void Dispose()
        {
            manager.ClosePlugins(message => { });
            Register(false);
            Directory.Delete(presentationDir, true);
        }

        [Fact]
        public void LoadedWhenPowerPointIsRegisteredAndSkippedWhenNot()
        {
            Assert.Contains(Start().ApplicationPlugins, w => w.Plugin.PluginID == PowerPointID && w.Plugin.PluginName == "PowerPoint");

            Register(false);
            Assert.DoesNotContain(Start().ApplicationPlugins, w => w.Plugin.PluginID == PowerPointID);
        }

        [Fact]
        public void SinksLoadAPresentationByFileNameAndGoToASlideByName()
        {
            StartShow();
            WaitFor(() => events.Contains("0"));

            Sink(SlideSink, "The plan in short");
            WaitFor(() => Latest(Progress) == "3 of 4");

            Sink(SlideSink, "No such slide");
            WaitFor(() => logs.Contains("Slide 'No such slide' is not available"));
            Assert.Equal("3 of 4", Latest(Progress));
        }

        [Fact]
        public void FileSinkOpensOnlyThePresentationOfThatName()
        {
            File.WriteAllLines(Path.Combine(presentationDir, "smalltalk.ppt"), new[] { "Small", "Talk" });
            StartShow();
            WaitFor(() => events.Contains("0"));
            Thread.Sleep(200);

            Assert.Equal(new[] { "Welcome", "Slide2", "The plan in short", new string('x', 50) }, Get(SlideNames).StringList);
            Assert.True(Locked(() => events.Count(e => e == "0") == 1 && !events.Contains("1")));
        }

        [Fact]
        public void CommandsStartTheSlideShowAndMoveThroughSlides()
        {
            StartShow();
            Command(ExitSlideShow, "? of ?");
            WaitFor(() => events.Contains("1"));

            Command(RunSlideShow, "1 of 4");
            WaitFor(() => events.Count(e => e == "0") == 2);
            Command(NextSlide, "2 of 4");
            Command(LastSlide, "4 of 4");
            Command(PreviousSlide, "3 of 4");
            Command(FirstSlide, "1 of 4");
        }

        [Fact]
        public void NextPastTheEndClosesThePresentationAndEndsTheSlideShow()
        {
            StartShow();
            Command(LastSlide, "4 of 4");
            Command(NextSlide, "0 of 4");

            Command(NextSlide, "? of ?");
            WaitFor(() => events.Contains("1"));
            Assert.Equal("Unknown", Latest(CurrentSlide));
        }

        [Fact]
        public void CommandsWithoutAPresentationReportNoSlides()
        {
            Start();
            Command(NextSlide, "? of ?");
            Assert.Equal("Unknown", Latest(CurrentSlide));
            Assert.DoesNotContain("0", events);
        }

        [Fact]
        public void DataSourcesReportFilesSlideNamesAndPositions()
        {
            StartShow();
            Assert.Equal(new[] { "talk.ppt" }, Get(Files).StringList);
            Assert.Equal(new[] { "Welcome", "Slide2", "The plan in short", new string('x', 50) }, Get(SlideNames).StringList);
            Assert.Equal(4, Get(SlideCount).IntegerData);
            Assert.Equal(1, Get(SlideIndex).IntegerData);
            Assert.Equal("Welcome", Get(CurrentSlide).StringData);
            Assert.Equal("Slide2", Get(NextSlideName).StringData);
            Assert.Equal("[Start of slides]", Get(LastSlideName).StringData);
            Image image = Get(SlideImage).ImageData;
            Assert.Equal(new Size(280, 200), image.Size);
            Assert.Equal(Color.White.ToArgb(), ((Bitmap)image).GetPixel(279, 199).ToArgb());

            Command(LastSlide, "4 of 4");
            Assert.Equal("[End of slides]", Get(NextSlideName).StringData);
            Assert.Equal("The plan in short", Get(LastSlideName).StringData);
        }

        /// <summary>Installs or removes PowerPoint's registration (the stand-in's CurVer value), as its setup would.</summary>
        private static void Register(bool installed)
        {
            Registry.ClassesRoot.DeleteSubKeyTree("PowerPoint.Application", false);
            if (installed)
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"PowerPoint.Application\CurVer"))
                    key.SetValue(null, "PowerPoint.Application.16");
        }

        private PluginManager Start()
        {
            if (manager != null)
                manager.ClosePlugins(message => { });
            manager = new PluginManager(new Version(1, 0));
            manager.getPluginSettingDelegate = (id, key) => id == PowerPointID && key == "PresentationPath" ? presentationDir : null;
            manager.savePluginSettingDelegate = (id, key, value) => true;
            manager.deletePluginSettingDelegate = (id, key) => true;
            manager.getMessageTranslationDelegate = key => key;
            manager.newEventDelegate = e => Record(events, e.PluginID, e.EventString);
            manager.dataWrapperDelegate = d => Record(data, d.PluginID, d);
            manager.newPluginLogEventDelegate = l => Record(logs, l.PluginID, l.Message);
            manager.LoadPlugins();
            manager.EnablePlugins();
            return manager;
        }

        /// <summary>Starts the host and loads the presentation through the file sink, which starts its slide show.</summary>
        private void StartShow()
        {
            Start();
            Sink(FileSink, "talk.ppt");
            WaitFor(() => Latest(Progress) == "1 of 4");
        }

        private bool Record<T>(List<T> list, int pluginID, T item)
        {
            if (pluginID == PowerPointID)
                lock (list) list.Add(item);
            return true;
        }

        private void Command(int commandID)
        {
            manager.RunCommand(new PluginCommand(PowerPointID, commandID, PluginType.Application, CommandType.Standard, ContextMenuCommandType.Undefined),
                RemoteProfileEventType.Key);
        }

        /// <summary>Runs a command and waits until the slide progress source reports the given value.</summary>
        private void Command(int commandID, string progress)
        {
            Command(commandID);
            WaitFor(() => Latest(Progress) == progress);
        }

        private void Sink(int dataSinkID, string value)
        {
            manager.SetData(new DataSourceDataWrapper(0, value), PowerPointID, dataSinkID, PluginType.Application);
        }

        /// <summary>Asks the host for a data source, as a phone's screen does.</summary>
        private DataSourceDataWrapper Get(int dataID)
        {
            return manager.GetData(new List<DataLocator> { new DataLocator(PowerPointID, dataID) }).First(d => d.DataID == dataID);
        }

        private string Latest(int dataID)
        {
            lock (data) return data.Where(d => d.DataID == dataID).Select(d => d.StringData).LastOrDefault();
        }

        private void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!Locked(condition) && DateTime.Now < end)
                Thread.Sleep(20);
            Assert.True(Locked(condition), "timed out");
        }

        private bool Locked(Func<bool> condition)
        {
            lock (data) lock (events) lock (logs) return condition();
        }
    }
}

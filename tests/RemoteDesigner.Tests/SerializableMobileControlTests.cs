using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using RemoteDesigner.Controls;
using Xunit;

namespace RemoteDesigner.Tests
{
    public class SerializableMobileControlTests
    {
        /// <summary>A saved control as DesignWindow.BuildSerializableDesign leaves it: a name and lists that may be empty.</summary>
        private static SerializableMobileControl Saved(string name, bool sink = false, bool source = false, params SerializableMobileControl[] children)
        {
            return new SerializableMobileControl
            {
                SupportsDataSink = sink,
                DataSinkDataType = sink ? typeof(string) : null,
                SupportsDataSource = source,
                DataSourceDataType = source ? typeof(int) : null,
                ControlGUID = Guid.NewGuid(),
                Properties = new ObservableCollection<MobilePropertyDescriptor>
                {
                    new MobilePropertyDescriptor { ID = "controlName", PropertyType = typeof(string), Value = name }
                },
                Children = children.ToList()
            };
        }

        private static string Name(SerializableMobileControl control)
        {
            return (string)control.Properties.First(p => p.ID == "controlName").Value;
        }

        [Fact]
        public void CopyClonesTheWholeDesignAndOutlivesTheOriginal()
        {
            // Property descriptors are copied by MobilePropertyDescriptor, whose copy names WPF types (not under Mono).
            SerializableMobileControl design = Saved("surface", false, false, Saved("panel", false, false, Saved("button", true)));
            design.ProfileDialogs = new List<SerializableMobileControl> { Saved("help") };
            foreach (SerializableMobileControl control in new[] { design, design.Children[0], design.Children[0].Children[0], design.ProfileDialogs[0] })
            {
                control.Properties.Clear();
            }
            design.IconImage = new Bitmap(8, 8);
            design.Zoom = 150;
            design.LandscapeProfile = true;
            design.LastChange = new DateTime(2020, 1, 2);

            SerializableMobileControl copy = new SerializableMobileControl(design);
            design.IconImage.Dispose();

            SerializableMobileControl button = copy.Children[0].Children[0];
            Assert.NotSame(design.Children[0].Children[0], button);
            Assert.Equal(design.Children[0].Children[0].ControlGUID, button.ControlGUID);
            Assert.True(button.SupportsDataSink);
            Assert.Equal(typeof(string), button.DataSinkDataType);
            Assert.Empty(button.Children);
            Assert.NotSame(design.ProfileDialogs[0], copy.ProfileDialogs[0]);
            Assert.Equal(design.ProfileDialogs[0].ControlGUID, copy.ProfileDialogs[0].ControlGUID);
            Assert.Equal(8, copy.IconImage.Width);
            Assert.Equal(new object[] { 150, true, new DateTime(2020, 1, 2) }, new object[] { copy.Zoom, copy.LandscapeProfile, copy.LastChange });
        }

        [Fact]
        public void SinksAreFoundInChildrenThenDialogsAndHideWhatTheyHold()
        {
            SerializableMobileControl design = Saved("surface", false, false,
                Saved("panel", false, false, Saved("progress", true, false, Saved("inner", true)), Saved("text", true)),
                Saved("button", true));
            design.ProfileDialogs = new List<SerializableMobileControl> { Saved("view", true), Saved("help") };

            List<SerializableMobileControl> sinks = SerializableMobileControl.GetDataSinkControls(design);

            Assert.Equal(new[] { "progress", "text", "button", "view" }, sinks.Select(Name));
        }

        [Fact]
        public void SourcesAreFoundOnlyInTheListGiven()
        {
            SerializableMobileControl design = Saved("surface", false, false,
                Saved("panel", false, false, Saved("pad", false, true, Saved("inner", false, true))),
                Saved("button", false, true));
            design.ProfileDialogs = new List<SerializableMobileControl> { Saved("entry", false, true) };

            List<SerializableMobileControl> sources = SerializableMobileControl.GetDataSourceControls(design.Children);

            Assert.Equal(new[] { "pad", "button" }, sources.Select(Name));
        }
    }
}

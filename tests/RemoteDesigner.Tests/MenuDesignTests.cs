using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using RemoteDesigner.Menu;
using VectirInterface;
using VectirInterface.RemoteProfiles;
using Xunit;
using MenuType = RemoteDesigner.Menu.MenuType;

namespace RemoteDesigner.Tests
{
    public class MenuDesignTests
    {
        /// <summary>A file browser menu as MenuConfigDialog.GetMenuDesign hands it to the program.</summary>
        private static MenuDesign FileBrowserMenu()
        {
            Guid folderImage = Guid.NewGuid();
            return new MenuDesign
            {
                MenuType = MenuType.FileBrowser,
                BaseDirectory = @"C:\Music",
                BackMessage = "Back",
                SearchMessageEx = "Find",
                Font = new MIDPFont(MIDPFontFace.System, MIDPFontSize.Large, MIDPFontStyle.Italic, MIDPFontWeight.Bold),
                BackgroundColor = 0x102030,
                CustomBackgroundColor = true,
                TitleTextColor = 0xFFFFFF,
                TitleColorsUpdated = true,
                ShowContextMenusOnShortPress = null,
                MenuImages = new List<MenuImage> { new MenuImage { ID = folderImage, Description = "Folder", Image = new Bitmap(48, 48) } },
                FileBrowserImageIndexes = new Dictionary<FileBrowserFileType, Guid> { { FileBrowserFileType.Folder, folderImage } }
            };
        }

        [Fact]
        public void CopyKeepsTheDesignAndSharesNothingWithIt()
        {
            MenuDesign design = FileBrowserMenu();

            MenuDesign copy = new MenuDesign(design);
            design.Font.Size = MIDPFontSize.Small;
            design.MenuImages[0].Image.Dispose();
            design.MenuImages.Clear();
            design.FileBrowserImageIndexes.Clear();

            Assert.Equal(MenuType.FileBrowser, copy.MenuType);
            Assert.Equal(new object[] { @"C:\Music", "Back", "Find", 0x102030, true, 0xFFFFFF, true }, new object[] {
                copy.BaseDirectory, copy.BackMessage, copy.SearchMessageEx, copy.BackgroundColor, copy.CustomBackgroundColor, copy.TitleTextColor, copy.TitleColorsUpdated });
            Assert.Equal(MIDPFontSize.Large, copy.Font.Size);
            Assert.Equal(MIDPFontStyle.Italic, copy.Font.Style);
            Assert.Equal("Folder", copy.MenuImages[0].Description);
            Assert.Equal(48, copy.MenuImages[0].Image.Width);
            Assert.Equal(copy.MenuImages[0].ID, copy.FileBrowserImageIndexes[FileBrowserFileType.Folder]);
            // An unset option stays unset, so MenuConfigDialog picks the default of the menu's type.
            Assert.Null(copy.ShowContextMenusOnShortPress);
            Assert.True(new MenuDesign().ShowContextMenusOnShortPress);
        }

        [Fact]
        public void DesignSurvivesTheBinaryFormatterTheProgramSavesWith()
        {
            MenuDesign design = FileBrowserMenu();
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();

            formatter.Serialize(stream, design);
            stream.Position = 0;
            MenuDesign loaded = (MenuDesign)formatter.Deserialize(stream);

            Assert.Equal(MIDPFontWeight.Bold, loaded.Font.Weight);
            Assert.Equal(48, loaded.MenuImages[0].Image.Height);
            Assert.Equal(design.MenuImages[0].ID, loaded.FileBrowserImageIndexes[FileBrowserFileType.Folder]);
        }

        [Fact]
        public void ContextMenusGetTheirOwnIdAndCopiesKeepIt()
        {
            ContextMenuDesign first = new ContextMenuDesign { Name = "Play", ContextMenuFileTypes = ContextMenuFileTypes.Custom, CustomFileTypes = ".mp3, .ogg", GlobalMenu = true };
            ContextMenuDesign second = new ContextMenuDesign();

            ContextMenuDesign copy = new ContextMenuDesign(first);

            Assert.NotEqual(first.ID, second.ID);
            Assert.True(second.UpdatedForExtendedMenus);
            Assert.Equal(first.ID, copy.ID);
            Assert.Equal(new object[] { "Play", ContextMenuFileTypes.Custom, ".mp3, .ogg", true, true }, new object[] {
                copy.Name, copy.ContextMenuFileTypes, copy.CustomFileTypes, copy.GlobalMenu, copy.UpdatedForExtendedMenus });
        }
    }
}

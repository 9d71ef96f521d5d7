/*
 * Serializable record describing one context menu: which file types it applies to, any custom type
 * list, whether it is global, and a Guid identity. A new instance gets a fresh ID, while the copy
 * constructor keeps the source's ID.
 */
using System;

namespace RemoteDesigner.Menu
{
    [Serializable]
    public class ContextMenuDesign
    {
        /// <summary>
        /// New designs are marked as already updated for extended menus.
        /// </summary>
        public ContextMenuDesign()
        {
            UpdatedForExtendedMenus = true;
            ID = Guid.NewGuid();
        }

        /// <summary>
        /// Copies the stored settings, including the same ID; ContextMenuSelected and
        /// ContextSubMenuSelected are not copied and stay false.
        /// </summary>
        public ContextMenuDesign(ContextMenuDesign obj)
        {
            ContextMenuFileTypes = obj.ContextMenuFileTypes;
            CustomFileTypes = obj.CustomFileTypes;
            ID = obj.ID;
            UpdatedForExtendedMenus = obj.UpdatedForExtendedMenus;
            Name = obj.Name;
            GlobalMenu = obj.GlobalMenu;
        }

        public VectirInterface.ContextMenuFileTypes ContextMenuFileTypes { get; set; }
        public bool GlobalMenu { get; set; }
        public string CustomFileTypes { get; set; }
        public string Name { get; set; }
        public bool ContextMenuSelected { get; set; }
        public bool ContextSubMenuSelected { get; set; }
        public bool UpdatedForExtendedMenus { get; set; }
        public Guid ID { get; set; }
    }
}

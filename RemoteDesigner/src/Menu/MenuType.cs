/*
 * Two-value enumeration; Standard is zero and the default, FileBrowser one.
 */
using System;
using RemoteDesigner.Menu;

namespace RemoteDesigner.Menu
{
  [Serializable]
  public enum MenuType
  {
    Standard,
    FileBrowser
  }
}

/*
 * Static descriptors that tell the host which data sinks and sources this plugin offers, with each
 * ID, display name, description and value type. The two sinks accept a string, and the nine
 * sources supply lists, counts, strings or an Image. Each kind is wrapped in a single group with
 * an empty name.
 */
using System.Collections.Generic;
using VectirInterface;
using System.Drawing;

namespace PowerPointPlugin.DataSinkSource
{
  public class DataLists
  {
    /// <summary>
    /// Sinks take a string chosen by the user: ID 0 for a presentation file name and ID 1 for a
    /// slide name.
    /// </summary>
    public static List<DataDescriptor> DataSinks = new List<DataDescriptor>()
    {
      new DataDescriptor{ID = 0,
                          Name = @"Presentation File Sink",
                          Description = @"Bind to the Presentation File Source to load a selected presentation file.",
                          DataType = typeof(string)},
      new DataDescriptor{ID = 1,
                          Name = @"Slide Name Sink",
                          Description = @"Bind to the Slide Name Source to load a selected slide.",
                          DataType = typeof(string)}
    };

    /// <summary>
    /// The entries are not in ID order (107 comes before 104), so look them up by ID, not by
    /// position.
    /// </summary>
    public static List<DataDescriptor> DataSources = new List<DataDescriptor>()
    {
      new DataDescriptor{ID = 100,
                          Name = @"Presentation File Source",
                          Description = @"Supplies a list of presentation file names in the PowerPoint folder. Bind to the Presentation File Sink to load a presentation file. The data binding must belong to a profile menu.",
                          DataType = typeof(List<string>) },
      new DataDescriptor{ID = 101,
                          Name = @"Slide Name Source",
                          Description = @"Supplies a list of all slide names for the active presentation. Bind to the Name Sink to load a selected slide. The data binding must belong to a profile menu.",
                          DataType = typeof(List<string>) },
      new DataDescriptor{ID = 102,
                          Name = @"Slide Count",
                          Description = @"Specifies how many slides are in the active presentation.",
                          DataType = typeof(int) },
      new DataDescriptor{ID = 103,
                          Name = @"Slide names",
                          Description = @"Specifies the index of the currently selected slide.",
                          DataType = typeof(int) },
      new DataDescriptor{ID = 107,
                          Name = @"Slide progress",
                          Description = @"Text string that shows the slide show progress. i.e. ""1 of 30""",
                          DataType = typeof(string) },
      new DataDescriptor{ID = 104,
                          Name = @"Current slide name",
                          Description = @"The name of the current slide.",
                          DataType = typeof(string) },
      new DataDescriptor{ID = 106,
                          Name = @"Next slide name",
                          Description = @"The name of the next slide.",
                          DataType = typeof(string) },
      new DataDescriptor{ID = 105,
                          Name = @"Last slide name",
                          Description = @"The name of the last slide.",
                          DataType = typeof(string) },
      new DataDescriptor{ID = 108,
                          Name = @"Slide image",
                          Description = @"Thumbnail image for the current slide.",
                          DataType = typeof(Image)}
    };


    /// <summary>
    /// Static field initializers run in textual order, so DataSinks and DataSources must stay above
    /// these groups; placed below them, the group would capture null.
    /// </summary>
    public static List<DataGroup> DataSinkGroups = new List<DataGroup>()
    {
      new DataGroup 
      {   
        // The empty group name puts all sinks in one unnamed group.
        GroupName = "",
        DataList = DataSinks
      }
    };


    public static List<DataGroup> DataSourceGroups = new List<DataGroup>()
    {
      new DataGroup 
      {   
        GroupName = "",
        DataList = DataSources
      }
    };
  }
}

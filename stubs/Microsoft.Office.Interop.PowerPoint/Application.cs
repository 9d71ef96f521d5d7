// Stand-in for PowerPoint's Application object (Microsoft.Office.Interop.PowerPoint): PowerPoint itself can't be had
// here, so this keeps an in-memory application with its open presentations and raises its slide show events.
// Only the members the PowerPoint plug-in calls.
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_SlideShowBeginEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowEndEventHandler(Presentation Pres);
    public delegate void EApplication_PresentationCloseEventHandler(Presentation Pres);

    public class Application
    {
        private bool quit;

        public Application()
        {
            Presentations = new Presentations(this);
        }

        public event EApplication_SlideShowBeginEventHandler SlideShowBegin;
        public event EApplication_SlideShowEndEventHandler SlideShowEnd;
        public event EApplication_PresentationCloseEventHandler PresentationClose;

        public Presentations Presentations { get; private set; }

        /// <summary>The presentation opened last of those still open, or null.</summary>
        public Presentation ActivePresentation
        {
            get { return Presentations.Count > 0 ? Presentations.Items[Presentations.Count - 1] : null; }
        }

        public DocumentWindow ActiveWindow
        {
            get { return ActivePresentation == null ? null : ActivePresentation.Window; }
        }

        public MsoTriState Active
        {
            get { return quit ? MsoTriState.msoFalse : MsoTriState.msoTrue; }
        }

        public void Quit()
        {
            foreach (Presentation presentation in new List<Presentation>(Presentations.Items))
                presentation.Close();
            quit = true;
        }

        internal void OnSlideShowBegin(SlideShowWindow window)
        {
            if (SlideShowBegin != null) SlideShowBegin(window);
        }

        internal void OnSlideShowEnd(Presentation presentation)
        {
            if (SlideShowEnd != null) SlideShowEnd(presentation);
        }

        internal void OnPresentationClose(Presentation presentation)
        {
            if (PresentationClose != null) PresentationClose(presentation);
        }
    }

    public class Presentations
    {
        private readonly Application application;
        internal readonly List<Presentation> Items = new List<Presentation>();

        internal Presentations(Application application)
        {
            this.application = application;
        }

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>Opens a presentation file: each line of the text file is one slide, the line its title.</summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            Presentation presentation = new Presentation(application, FileName);
            Items.Add(presentation);
            return presentation;
        }
    }

    /// <summary>The document window of a presentation.</summary>
    public class DocumentWindow
    {
        public DocumentWindow()
        {
            WindowState = PpWindowState.ppWindowNormal;
            View = new View();
        }

        public PpWindowState WindowState { get; set; }

        public View View { get; private set; }
    }

    public class View
    {
        public View()
        {
            Zoom = 100;
        }

        public int Zoom { get; set; }
    }
}

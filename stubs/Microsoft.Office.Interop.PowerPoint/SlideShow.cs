// Stand-in for PowerPoint's slide show window and its view (Microsoft.Office.Interop.PowerPoint): the view keeps
// the current slide, the screen state and the pointer in memory. Only the members the PowerPoint plug-in calls.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class SlideShowWindow
    {
        private readonly Presentation presentation;

        internal SlideShowWindow(Presentation presentation)
        {
            this.presentation = presentation;
            View = new SlideShowView(presentation);
        }

        /// <summary>True while this window's slide show runs.</summary>
        public MsoTriState Active
        {
            get { return presentation.Show == this ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
        }

        public SlideShowView View { get; private set; }

        /// <summary>Brings the window to the front; this stand-in shows no window.</summary>
        public void Activate()
        {
        }
    }

    public class SlideShowView
    {
        private readonly Presentation presentation;
        private int index = 1;

        internal SlideShowView(Presentation presentation)
        {
            this.presentation = presentation;
            State = presentation.Slides.Count > 0 ? PpSlideShowState.ppSlideShowRunning : PpSlideShowState.ppSlideShowDone;
            PointerType = PpSlideShowPointerType.ppSlideShowPointerArrow;
        }

        public PpSlideShowState State { get; set; }

        public PpSlideShowPointerType PointerType { get; set; }

        /// <summary>The slide shown, null once the show is past its last slide.</summary>
        public Slide Slide
        {
            get { return State == PpSlideShowState.ppSlideShowDone ? null : presentation.Slides[index]; }
        }

        /// <summary>Shows the next slide; past the last one the show is done.</summary>
        public void Next()
        {
            if (index < presentation.Slides.Count)
                GotoSlide(index + 1, MsoTriState.msoFalse);
            else
                State = PpSlideShowState.ppSlideShowDone;
        }

        /// <summary>Shows the previous slide; when the show is done, its last slide again.</summary>
        public void Previous()
        {
            if (State == PpSlideShowState.ppSlideShowDone)
                State = PpSlideShowState.ppSlideShowRunning;
            else if (index > 1)
                GotoSlide(index - 1, MsoTriState.msoFalse);
        }

        public void First()
        {
            GotoSlide(1, MsoTriState.msoFalse);
        }

        public void Last()
        {
            GotoSlide(presentation.Slides.Count, MsoTriState.msoFalse);
        }

        /// <summary>Shows the slide at a 1-based index; an index out of range throws.</summary>
        public void GotoSlide(int Index, MsoTriState ResetSlide)
        {
            index = presentation.Slides[Index].SlideIndex;
            State = PpSlideShowState.ppSlideShowRunning;
        }

        public void Exit()
        {
            presentation.EndShow();
        }
    }
}

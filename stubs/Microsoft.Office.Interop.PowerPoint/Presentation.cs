// Stand-in for PowerPoint's Presentation, its slides and their title shapes (Microsoft.Office.Interop.PowerPoint).
// A presentation is read from a text file: each line is one slide and holds its title (an empty line: no title).
// Only the members the PowerPoint plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Presentation
    {
        internal readonly Application Application;
        internal readonly DocumentWindow Window = new DocumentWindow();
        internal SlideShowWindow Show;

        internal Presentation(Application application, string fileName)
        {
            Application = application;
            Slides = new Slides();
            foreach (string title in File.ReadAllLines(fileName))
                Slides.Items.Add(new Slide(title, Slides.Count + 1));
            SlideShowSettings = new SlideShowSettings(this);
        }

        public Slides Slides { get; private set; }

        public SlideShowSettings SlideShowSettings { get; private set; }

        /// <summary>Ends the presentation's slide show and closes it.</summary>
        public void Close()
        {
            if (!Application.Presentations.Items.Contains(this))
                throw new InvalidOperationException("The presentation has been closed.");

            EndShow();
            Application.Presentations.Items.Remove(this);
            Application.OnPresentationClose(this);
        }

        internal void EndShow()
        {
            if (Show != null)
            {
                Show = null;
                Application.OnSlideShowEnd(this);
            }
        }
    }

    public class SlideShowSettings
    {
        private readonly Presentation presentation;

        internal SlideShowSettings(Presentation presentation)
        {
            this.presentation = presentation;
        }

        /// <summary>Starts the slide show at the first slide, or returns the one that is running.</summary>
        public SlideShowWindow Run()
        {
            if (presentation.Show == null)
            {
                presentation.Show = new SlideShowWindow(presentation);
                presentation.Application.OnSlideShowBegin(presentation.Show);
            }
            return presentation.Show;
        }
    }

    public class Slides : IEnumerable
    {
        internal readonly List<Slide> Items = new List<Slide>();

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>The slide at a 1-based index.</summary>
        public Slide this[int index]
        {
            get { return Items[index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }

    public class Slide
    {
        internal Slide(string title, int index)
        {
            Shapes = new Shapes(title);
            SlideIndex = index;
            Name = "Slide" + index;
        }

        public Shapes Shapes { get; private set; }

        public string Name { get; private set; }

        public int SlideIndex { get; private set; }

        /// <summary>Writes a picture of the slide (its title on white) to a PNG file of the given size.</summary>
        public void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight)
        {
            using (Bitmap image = new Bitmap(ScaleWidth, ScaleHeight))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image))
                {
                    graphics.Clear(Color.White);
                    if (Shapes.HasTitle == MsoTriState.msoTrue)
                        graphics.DrawString(Shapes.Title.TextFrame.TextRange.Text, SystemFonts.DefaultFont, Brushes.Black, new RectangleF(0, 0, ScaleWidth, ScaleHeight));
                }
                image.Save(FileName, ImageFormat.Png);
            }
        }
    }

    public class Shapes
    {
        private readonly Shape title;

        internal Shapes(string titleText)
        {
            if (titleText.Length > 0)
                title = new Shape(titleText);
        }

        public MsoTriState HasTitle
        {
            get { return title != null ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
        }

        public Shape Title
        {
            get
            {
                if (title == null)
                    throw new InvalidOperationException("The slide has no title.");
                return title;
            }
        }
    }

    public class Shape
    {
        internal Shape(string text)
        {
            TextFrame = new TextFrame { TextRange = new TextRange { Text = text } };
        }

        public TextFrame TextFrame { get; private set; }
    }

    public class TextFrame
    {
        public TextRange TextRange { get; internal set; }
    }

    public class TextRange
    {
        public string Text { get; internal set; }
    }
}

/*
 * A search box control that keeps a grey hint in its Text property while it holds no query,
 * clearing the hint when the box gets keyboard focus and restoring it when the box loses focus
 * empty. Once the control has loaded, it looks up named parts of its template and subscribes to
 * their events. Pressing Enter or the search button swaps the search button for a cancel button
 * and raises the bubbling Search event. The cancel button restores the hint, swaps the buttons
 * back and raises SearchCancelled. The search and cancel paths use the container fields, so they
 * work only after OnLoaded has filled them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Vectir.ControlLib.Controls
{
#pragma warning disable 1591
    public class SearchTextBox : Control
    {
        /// <summary>
        /// Holds either the user's query or the hint string itself, so a value equal to SearchHint
        /// is treated as "no query" by the focus handlers.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(SearchTextBox), new UIPropertyMetadata(null));
        public static readonly DependencyProperty SearchHintProperty = DependencyProperty.Register("SearchHint", typeof(string), typeof(SearchTextBox), new UIPropertyMetadata(null));
        public static readonly DependencyProperty SearchTextColorProperty = DependencyProperty.Register("SearchTextColor", typeof(Brush), typeof(SearchTextBox), new UIPropertyMetadata(null));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string SearchHint
        {
            get { return (string)GetValue(SearchHintProperty); }
            set { SetValue(SearchHintProperty, value); }
        }

        public Brush SearchTextColor
        {
            get { return (Brush)GetValue(SearchTextColorProperty); }
            set { SetValue(SearchTextColorProperty, value); }
        }

        static SearchTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchTextBox), new FrameworkPropertyMetadata(typeof(SearchTextBox)));
        }

        public SearchTextBox()
        {
            SearchHint = "Search...";
            // Starting with the hint as the text lets the box show the hint before it is ever
            // focused.
            Text = SearchHint;
            SearchTextColor = System.Windows.Media.Brushes.Gray;
            // Template parts exist only once the template has been applied, so finding them is
            // left until Loaded.
            this.Loaded += OnLoaded;
        }
        ImageButton btnSearch;
        ImageButton btnCancelSearch;
        Button btnCancelSearchContainer;
        Button btnSearchContainer;
        TextBox txtBoxSearch;

        /// <summary>
        /// Loaded can fire more than once, so each null check makes sure a part is found and
        /// subscribed only once per instance, with no duplicate handlers. The template must contain
        /// elements with these names and types, or the cast or the subscription that follows will
        /// throw.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (btnSearch == null)
            {
                btnSearch = (ImageButton)Template.FindName("btnSearch", this);
                btnSearch.Click += OnSearchClick;
            }
            if (btnCancelSearch == null)
            {
                btnCancelSearch = (ImageButton)Template.FindName("btnCancelSearch", this);
                btnCancelSearch.Click += OnCancelSearchClick;
            }
            if (btnCancelSearchContainer == null)
            {
                btnCancelSearchContainer = (Button)Template.FindName("btnCancelSearchContainer", this);
            }
            if (btnSearchContainer == null)
            {
                btnSearchContainer = (Button)Template.FindName("btnSearchContainer", this);
            }
            if (txtBoxSearch == null)
            {
                txtBoxSearch = (TextBox)Template.FindName("txtBoxSearch", this);
                txtBoxSearch.KeyDown += OnSearchKeyDown;
                txtBoxSearch.TextChanged += OnSearchTextChanged;
                txtBoxSearch.GotKeyboardFocus += OnSearchGotKeyboardFocus;
                txtBoxSearch.LostKeyboardFocus += OnSearchLostKeyboardFocus;
            }
        }

        void OnCancelSearchClick(object sender, RoutedEventArgs e)
        {
            TriggerSearchCancelledEvent();
        }

        void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the inner text box's text into Text, so Search handlers can read the query
            // from this control.
            Text = txtBoxSearch.Text;
        }

        void OnSearchKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter) {
                InitiateSearch();
            }
        }

        void OnSearchClick(object sender, RoutedEventArgs e)
        {
            InitiateSearch();
        }

        void OnSearchLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            SearchTextColor = System.Windows.Media.Brushes.Gray;
            // If the user leaves the box empty, the hint comes back.
            if (Text.Length == 0)
            {
                Text = SearchHint;
            }
        }

        void OnSearchGotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            SearchTextColor = System.Windows.Media.Brushes.Black;
            // For example, with the hint "Search..." still shown, focusing the box empties it,
            // while a typed "abc" is kept. A query that is literally the hint text is also
            // cleared.
            if (Text == SearchHint)
            {
                Text = string.Empty;
            }
        }

        /// <summary>
        /// Registered as bubbling, so an ancestor element can handle searches from any
        /// SearchTextBox inside it.
        /// </summary>
        public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent("SearchEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));
        public event RoutedEventHandler Search
        {
            add { AddHandler(SearchEvent, value); }
            remove { RemoveHandler(SearchEvent, value); }
        }

        /// <summary>
        /// Shows the cancel button in place of the search button. The event is raised only after
        /// that swap, so handlers see the searching state.
        /// </summary>
        void InitiateSearch()
        {
            btnSearchContainer.Visibility = Visibility.Collapsed;
            btnCancelSearchContainer.Visibility = Visibility.Visible;

            RoutedEventArgs eventArgs = new RoutedEventArgs(SearchEvent);
            this.RaiseEvent(eventArgs);
        }

        public static readonly RoutedEvent SearchCancelledEvent = EventManager.RegisterRoutedEvent("SearchCancelledEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));
        public event RoutedEventHandler SearchCancelled
        {
            add { AddHandler(SearchCancelledEvent, value); }
            remove { RemoveHandler(SearchCancelledEvent, value); }
        }

        /// <summary>
        /// Puts back the unfocused look and the hint, and shows the search button again, before the
        /// event is raised, so handlers see the reset state.
        /// </summary>
        void TriggerSearchCancelledEvent()
        {
            SearchTextColor = System.Windows.Media.Brushes.Gray;
            Text = SearchHint;
            btnSearchContainer.Visibility = Visibility.Visible;
            btnCancelSearchContainer.Visibility = Visibility.Collapsed;

            RoutedEventArgs eventArgs = new RoutedEventArgs(SearchCancelledEvent);
            this.RaiseEvent(eventArgs);
        }
    }
#pragma warning restore
}

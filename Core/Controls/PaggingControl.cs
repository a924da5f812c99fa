/*
 * Builds its own pager UI in code: a centred row of four navigation buttons around a "page /
 * pages" label. The current page and page count live in fields. Each button computes a target page
 * and hands it to Navigate, the single loading path. Navigate asks PageContract for that page and
 * the total count, refills ItemsSource, and raises PreviewPageChange before the query and
 * PageChanged after it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using BELTATRO.Core.Interfaces;

namespace BELTATRO.Core.Controls
{
    /// <summary>
    /// Carries no data; Navigate creates one instance and passes it to both events of the same page
    /// change.
    /// </summary>
    public class PageChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Pager over an IPageControlContract (PageContract, usually the view model): ItemsSource holds
    /// the PageSize records of the current page, shown with first, previous, next and last buttons
    /// and "page / pages". Page 1 is loaded on the first Loaded, when PageContract changes later,
    /// and when FilteredRoutedEvent is raised on the control.
    /// </summary>
    public class PaggingControl : UserControl
    {
        /// <summary>
        /// Registered with Bubble routing and handled on the control itself, so raising it on the
        /// control or on any element inside it reloads page 1.
        /// </summary>
        public static readonly RoutedEvent FilteredRoutedEvent = EventManager.RegisterRoutedEvent(
            "Filtered", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PaggingControl));

        public static readonly DependencyProperty PageContractProperty = DependencyProperty.Register(
            "PageContract", typeof(IPageControlContract), typeof(PaggingControl),
            new PropertyMetadata(null, (d, e) => { if (((PaggingControl)d).IsLoaded) ((PaggingControl)d).Navigate(1); }));

        private const uint PageSize = 20;

        private readonly TextBlock _pageText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 0, 6, 0) };
        private uint _page = 1;
        private uint _totalPages = 1;
        /// <summary>
        /// Set by the first Navigate that finds a contract. Later Loaded events, which WPF raises
        /// each time the control re-enters the tree, then do not jump back to page 1.
        /// </summary>
        private bool _shown;

        public PaggingControl()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            panel.Children.Add(NewButton("|<", () => 1));
            // On page 1 this gives 0, and ">" on the last page gives _totalPages + 1; the range
            // check in the click handler rejects both.
            panel.Children.Add(NewButton("<", () => _page - 1));
            panel.Children.Add(_pageText);
            panel.Children.Add(NewButton(">", () => _page + 1));
            panel.Children.Add(NewButton(">|", () => _totalPages));
            Content = panel;
            AddHandler(FilteredRoutedEvent, new RoutedEventHandler((s, e) => Navigate(1)));
            Loaded += (s, e) => { if (!_shown) Navigate(1); };
        }

        public event EventHandler<PageChangedEventArgs> PreviewPageChange;
        public event EventHandler<PageChangedEventArgs> PageChanged;

        public ObservableCollection<object> ItemsSource { get; } = new ObservableCollection<object>();

        public IPageControlContract PageContract
        {
            get { return (IPageControlContract)GetValue(PageContractProperty); }
            set { SetValue(PageContractProperty, value); }
        }

        private Button NewButton(string text, Func<uint> page)
        {
            Button button = new Button { Content = text, MinWidth = 28, Margin = new Thickness(2) };
            button.Click += (s, e) =>
            {
                uint p = page();
                // Also skips a reload when the target is the current page, so "|<" on page 1 does
                // nothing.
                if (p >= 1 && p <= _totalPages && p != _page)
                    Navigate(p);
            };
            return button;
        }

        private void Navigate(uint page)
        {
            IPageControlContract contract = PageContract;
            if (contract == null)
                return;
            _shown = true;
            PageChangedEventArgs args = new PageChangedEventArgs();
            PreviewPageChange?.Invoke(this, args);

            ICollection<object> records = contract.GetRecordsBy(page, PageSize, null);
            // Ceiling division: 45 records give (45 + 19) / 20 = 3 pages, and 0 records give 0,
            // which Math.Max raises to 1.
            _totalPages = Math.Max(1u, (contract.GetTotalCount() + PageSize - 1) / PageSize);
            _page = page;
            ItemsSource.Clear();
            foreach (object record in records)
                ItemsSource.Add(record);
            _pageText.Text = _page + " / " + _totalPages;

            PageChanged?.Invoke(this, args);
        }
    }
}

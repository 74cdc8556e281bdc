// Stand-in for the DLToolkit FlowListView package: a ListView that lays its FlowItemsSource
// out in rows of FlowColumnCount cells, each made from FlowColumnTemplate and bound to its
// item; tapping a cell sets FlowLastTappedItem and runs FlowItemTappedCommand.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    /// <summary>
    /// A list showing its items in rows of FlowColumnCount columns.
    /// </summary>
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1,
                propertyChanged: OnLayoutPropertyChanged);

        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), null,
                propertyChanged: OnFlowItemsSourceChanged);

        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), null,
                propertyChanged: OnLayoutPropertyChanged);

        public static readonly BindableProperty FlowItemTappedCommandProperty =
            BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView));

        public static readonly BindableProperty FlowLastTappedItemProperty =
            BindableProperty.Create(nameof(FlowLastTappedItem), typeof(object), typeof(FlowListView), null,
                BindingMode.TwoWay);

        public FlowListView()
        {
            SelectionMode = ListViewSelectionMode.None;
            ItemTemplate = new DataTemplate(() => new FlowRowCell(this));
            Relayout();
        }

        /// <summary>
        /// The package's start-up call; nothing to do here.
        /// </summary>
        public static void Init()
        {
        }

        public int FlowColumnCount
        {
            get { return (int)GetValue(FlowColumnCountProperty); }
            set { SetValue(FlowColumnCountProperty, value); }
        }

        public IList FlowItemsSource
        {
            get { return (IList)GetValue(FlowItemsSourceProperty); }
            set { SetValue(FlowItemsSourceProperty, value); }
        }

        public DataTemplate FlowColumnTemplate
        {
            get { return (DataTemplate)GetValue(FlowColumnTemplateProperty); }
            set { SetValue(FlowColumnTemplateProperty, value); }
        }

        public ICommand FlowItemTappedCommand
        {
            get { return (ICommand)GetValue(FlowItemTappedCommandProperty); }
            set { SetValue(FlowItemTappedCommandProperty, value); }
        }

        public object FlowLastTappedItem
        {
            get { return GetValue(FlowLastTappedItemProperty); }
            set { SetValue(FlowLastTappedItemProperty, value); }
        }

        private static void OnLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((FlowListView)bindable).Relayout();
        }

        private static void OnFlowItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (FlowListView)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= list.OnFlowItemsCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += list.OnFlowItemsCollectionChanged;
            }
            list.Relayout();
        }

        private void OnFlowItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Relayout();
        }

        /// <summary>
        /// Splits FlowItemsSource into rows of FlowColumnCount items and shows them.
        /// </summary>
        private void Relayout()
        {
            int columns = System.Math.Max(1, FlowColumnCount);
            var rows = new List<IList<object>>();
            IList source = FlowItemsSource;
            if (source != null)
            {
                List<object> row = null;
                foreach (object item in source)
                {
                    if (row == null || row.Count == columns)
                    {
                        row = new List<object>(columns);
                        rows.Add(row);
                    }
                    row.Add(item);
                }
            }
            ItemsSource = rows;
        }

        /// <summary>
        /// Makes the view for one item from FlowColumnTemplate, bound to the item and tappable.
        /// </summary>
        private View CreateColumnView(object item)
        {
            DataTemplate template = FlowColumnTemplate;
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, this);
            }
            if (template == null)
            {
                return null;
            }
            object content = template.CreateContent();
            View view = content as View ?? (content as ViewCell)?.View;
            if (view == null)
            {
                return null;
            }
            view.BindingContext = item;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => OnItemTapped(item);
            view.GestureRecognizers.Add(tap);
            return view;
        }

        /// <summary>
        /// Raises no FlowItemTapped event; the real control fires that event on a tap as well as
        /// running the command.
        /// </summary>
        private void OnItemTapped(object item)
        {
            FlowLastTappedItem = item;
            ICommand command = FlowItemTappedCommand;
            if (command != null && command.CanExecute(item))
            {
                command.Execute(item);
            }
        }

        /// <summary>
        /// One row: a grid with a column per item, rebuilt whenever the row it shows changes.
        /// </summary>
        private sealed class FlowRowCell : ViewCell
        {
            private readonly FlowListView owner;

            public FlowRowCell(FlowListView owner)
            {
                this.owner = owner;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                int columns = System.Math.Max(1, owner.FlowColumnCount);
                var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
                for (int i = 0; i < columns; i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                }
                if (BindingContext is IList<object> row)
                {
                    for (int i = 0; i < row.Count && i < columns; i++)
                    {
                        View view = owner.CreateColumnView(row[i]);
                        if (view != null)
                        {
                            grid.Children.Add(view, i, 0);
                        }
                    }
                }
                View = grid;
            }
        }
    }
}

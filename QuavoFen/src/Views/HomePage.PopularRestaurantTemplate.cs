using Xamarin.Forms;
using Xamarin.Forms.Internals;
using QuavoFen.MarkUpExtention;

namespace QuavoFen.Views
{
	public partial class HomePage : TabbedPage {
		private sealed partial class PopularRestaurantTemplate {
			/// <summary>
			/// The elements whose name scopes and resources the card looks in, nearest first.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// Builds one restaurant card: a one-cell grid holding the rating row, the photo, then
			/// the name and address, stacked top to bottom in the order children are added.
			/// </summary>
			internal  object LoadDataTemplate() {
				Grid _grid2_2 = new Grid(){Padding=new Thickness(10.000000, 10.000000, 10.000000, 10.000000)};
				// A fresh name scope per card keeps names inside one card from clashing with other
				// cards or the page.
				NameScope.SetNameScope(_grid2_2, new NameScope());
				ColumnDefinition _columndefinition2_3 = new ColumnDefinition();
				_columndefinition2_3.Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
				_grid2_2.ColumnDefinitions.Add(_columndefinition2_3);
				RowDefinition _rowdefinition2_4 = new RowDefinition();
				_rowdefinition2_4.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
				_grid2_2.RowDefinitions.Add(_rowdefinition2_4);
				TapGestureRecognizer _tapgesturerecognizer2_9 = new TapGestureRecognizer();
				// The card's own binding context is the restaurant, so the command is taken from
				// the list's binding context instead; if "MyPopularList" is not found in any
				// parent scope the source is null.
				BindingBase _bindingbase2_13 = new Binding("BindingContext. RestaurantCommand", source: FindByName("MyPopularList"));
				// The tapped restaurant's IdEmpresa becomes the command parameter.
				BindingBase _bindingbase2_14 = new Binding("IdEmpresa");
				_tapgesturerecognizer2_9.SetBinding(TapGestureRecognizer.CommandProperty, _bindingbase2_13);
				_tapgesturerecognizer2_9.SetBinding(TapGestureRecognizer.CommandParameterProperty, _bindingbase2_14);
				_grid2_2.GestureRecognizers.Add(_tapgesturerecognizer2_9);
				StackLayout _stacklayout2_7 = new StackLayout(){BackgroundColor=Color.White, Padding=new Thickness(3.000000, 3.000000, 3.000000, 3.000000)};
				_stacklayout2_7.SetValue(Grid.ColumnProperty, 0);
				_stacklayout2_7.SetValue(Grid.RowProperty, 0);
				StackLayout _stacklayout2_6 = new StackLayout(){BackgroundColor=Color.White};
				StackLayout _stacklayout2_8 = new StackLayout(){Orientation=StackOrientation.Horizontal, HorizontalOptions=LayoutOptions.EndAndExpand};
				Label _label2_10 = new Label();
				// A Ranking of 4 shows as "4 / 5".
				BindingBase _bindingbase2_15 = new Binding("Ranking", stringFormat: "{0} / 5");
				_label2_10.SetBinding(Label.TextProperty, _bindingbase2_15);
				// The cast throws if FindResource returns null, so the "colorTitle" key must exist
				// on a parent or in the application resources.
				_label2_10.TextColor = (Color)FindResource("colorTitle");
				_label2_10.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				_stacklayout2_8.Children.Add(_label2_10);
				Image _image2_12 = new Image();
				_image2_12.Source = (ImageSource)new EmbeddedImage(){ResourceId="QuavoFen.Images.star.png"}.ProvideValue(null);
				_image2_12.HeightRequest = 20.000000;
				_image2_12.WidthRequest = 20.000000;
				_stacklayout2_8.Children.Add(_image2_12);
				_stacklayout2_6.Children.Add(_stacklayout2_8);
				Image _image2_16 = new Image();
				BindingBase _bindingbase2_17 = new Binding("FotoPerfil");
				_image2_16.SetBinding(Image.SourceProperty, _bindingbase2_17);
				_image2_16.HeightRequest = 100.000000;
				_image2_16.WidthRequest = 100.000000;
				_stacklayout2_6.Children.Add(_image2_16);
				StackLayout _stacklayout2_18 = new StackLayout(){HorizontalOptions=LayoutOptions.FillAndExpand, VerticalOptions=LayoutOptions.FillAndExpand, BackgroundColor=Color.White, Padding=new Thickness(2.000000, 2.000000, 2.000000, 2.000000)};
				Label _label2_19 = new Label();
				BindingBase _bindingbase2_20 = new Binding("NombreComercial");
				_label2_19.SetBinding(Label.TextProperty, _bindingbase2_20);
				_label2_19.TextColor = (Color)FindResource("primaryColor");
				_label2_19.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				_label2_19.HorizontalTextAlignment = TextAlignment.Center;
				_stacklayout2_18.Children.Add(_label2_19);
				Label _label2_21 = new Label();
				BindingBase _bindingbase2_22 = new Binding("Direccion");
				_label2_21.SetBinding(Label.TextProperty, _bindingbase2_22);
				_label2_21.TextColor = (Color)FindResource("colorDescription");
				_label2_21.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
				_label2_21.FontAttributes = FontAttributes.Italic;
				_label2_21.HorizontalTextAlignment = TextAlignment.Center;
				_stacklayout2_18.Children.Add(_label2_21);
				_stacklayout2_6.Children.Add(_stacklayout2_18);
				_stacklayout2_7.Children.Add(_stacklayout2_6);
				_grid2_2.Children.Add(_stacklayout2_7);
				return _grid2_2;
			}

			/// <summary>
			/// Parents are searched in the order parentValues holds them and the first match wins;
			/// returns null when no scope has the name.
			/// </summary>
			private object FindByName(string name) {
				foreach (object parent in parentValues) {
					BindableObject bindable = parent as BindableObject;
					if (bindable == null)
						continue;
					INameScope nameScope = NameScope.GetNameScope(bindable);
					object found = nameScope?.FindByName(name);
					if (found != null)
						return found;
				}
				return null;
			}

			/// <summary>
			/// Element resources are checked before application resources, so a key set on a parent
			/// overrides the application-wide one.
			/// </summary>
			private object FindResource(string key) {
				object value;
				foreach (object parent in parentValues) {
					VisualElement element = parent as VisualElement;
					if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
						return value;
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
					return value;
				return null;
			}
		}
	}
}

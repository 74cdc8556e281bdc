/*
 * XAML markup extension that turns a resource id into an image loaded from embedded resources.
 * ContentProperty lets the id be written as the extension's content, and a blank id yields null.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.MarkUpExtention
{
    [ContentProperty(nameof(ResourceId))]
    public class EmbeddedImage : IMarkupExtension
    {
        public string ResourceId { get;  set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrWhiteSpace(ResourceId))
                return null;
            return ImageSource.FromResource(ResourceId);
        }
    }
}

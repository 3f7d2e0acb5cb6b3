/*
 * A template selector that returns FileItemTemplate for every item, whatever the item or
 * container.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alnovio.Controls.TemplateSelectors
{
    public class ItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return FileItemTemplate;
        }

        public DataTemplate FileItemTemplate { get; set; }
    }
}

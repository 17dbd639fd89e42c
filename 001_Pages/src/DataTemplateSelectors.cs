/*
 * Chooses a data template by device idiom alone, ignoring the item and container: phones get
 * PhoneTemplate and every other idiom gets MainTemplate.
 */
using HQApp;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace HQ
{
    public class BaseDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MainTemplate { get; set; }

        public DataTemplate PhoneTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A template that was never assigned comes back as null.
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                return PhoneTemplate;
            }
            return MainTemplate;
        }
    }

    /// <summary>
    /// These three subclasses add nothing, so each one follows the base class's phone-or-main rule.
    /// </summary>
    public class ExamDataTemplateSelector : BaseDataTemplateSelector { }
    public class StatDataTemplateSelector : BaseDataTemplateSelector { }
    public class LocsDataTemplateSelector : BaseDataTemplateSelector { }
}

/*
 * Lets XAML and designers name a transition provider by string. It offers
 * TransitionProviderManager's standard names as the list of choices and converts a recognised name
 * to the provider FromName returns.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Dornezo.Windows.Controls.TransitionControl
{
    public class TransitionConverter : TypeConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(TransitionProviderManager.StandardNames);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A non-string value becomes null and is passed on to IsStandardName. Values it
            // rejects fall through to the base TypeConverter, which throws NotSupportedException
            // for a string.
            string name = value as string;

            if (TransitionProviderManager.IsStandardName(name))
            {
                return TransitionProviderManager.FromName(name);
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}

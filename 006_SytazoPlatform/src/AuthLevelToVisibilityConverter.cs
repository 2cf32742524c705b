/*
 * Maps two bound values, an activation flag and a feature level, to a Visibility, so an element is
 * shown only for a Professional-level feature while the product is not activated. The level comes
 * in directly as an AuthFunctionLevel or as a function name looked up in the AuthFunctions
 * registry.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Sytazo.Platform
{
    public class AuthLevelToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] must be a boxed bool or the cast throws. A values[1] that is neither a
            // level nor a string keeps the Free default and so yields Collapsed.
            var isActivated = (bool)values[0];
            var level = AuthFunctionLevel.Free;
            if (values[1] is AuthFunctionLevel)
            {
                level = (AuthFunctionLevel)values[1];
            }
            else if (values[1] is string)
            {
                var functionName = (string)values[1];
                level = AuthFunctions.GetLevel(functionName);
            }

            switch (level)
            {
                case AuthFunctionLevel.Free:
                    return Visibility.Collapsed;
                case AuthFunctionLevel.Professional:
                    return isActivated ? Visibility.Collapsed : Visibility.Visible;
                default:
                    // Any level other than the two handled here throws, so a new AuthFunctionLevel
                    // member needs its own case.
                    throw new InvalidEnumArgumentException();
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

using System.Windows;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class RadioToggleButton : System.Windows.Controls.RadioButton
    {
        #region Public Définitions

        /// <summary>
        /// Définition d'une énumeration, position du bouton dans le groupe
        /// </summary>
        public enum Position
        {
            /// <summary>
            /// First is the zero value, but an unset RadioButtonPosition reads as Alone because of
            /// the registered default.
            /// </summary>
            First = 0,
            Middle,
            Last,
            Alone
        }
        #endregion

        #region Champs

        public static readonly DependencyProperty RadioButtonPositionProperty;
        public static readonly DependencyProperty TextProperty;

        #endregion

        #region Propriétés

        public Position RadioButtonPosition
        {
            get { return (Position)GetValue(RadioButtonPositionProperty); }
            set { SetValue(RadioButtonPositionProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                // Bindings and styles set the value through the dependency property without
                // calling this setter, so extra logic here would be skipped.
                SetValue(TextProperty, value);
            }
        }

        #endregion

        #region Constructeur
        static RadioToggleButton()
        {
            // The registered names must match the wrapper property names, or bindings and XAML
            // will not find the properties.
            RadioButtonPositionProperty = DependencyProperty.Register("RadioButtonPosition"              // Nom de la propriété
                                        , typeof(Position)                   // Type de la propriété
                                        , typeof(RadioToggleButton)               // Type du propriétaire
                                        , new UIPropertyMetadata(Position.Alone));      // Valeur par défaut

            TextProperty = DependencyProperty.Register("Text"              // Nom de la propriété
                                        , typeof(string)                   // Type de la propriété
                                        , typeof(RadioToggleButton)               // Type du propriétaire
                                        , new UIPropertyMetadata(string.Empty));      // Valeur par défaut
        }
        #endregion
    }
}

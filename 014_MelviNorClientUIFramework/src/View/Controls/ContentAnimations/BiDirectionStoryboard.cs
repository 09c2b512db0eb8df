/*
 * A freezable pair of UniDirectionStoryboard values, one held under IncrementStoryboard and one
 * under DecrementStoryboard, both stored as dependency properties that default to null. Because it
 * derives from Freezable, the pair can be declared as a resource or property value and copied or
 * frozen by WPF along with its two storyboards.
 */
using System.Windows;

namespace MelviNor.Client.UIFramework.View.Controls.ContentAnimations
{
    public class BiDirectionStoryboard : Freezable
    {
        public static readonly DependencyProperty IncrementStoryboardProperty = DependencyProperty.Register(
            "IncrementStoryboard", typeof(UniDirectionStoryboard), typeof(BiDirectionStoryboard),
            new PropertyMetadata(null));

        public static readonly DependencyProperty DecrementStoryboardProperty = DependencyProperty.Register(
            "DecrementStoryboard", typeof(UniDirectionStoryboard), typeof(BiDirectionStoryboard), new PropertyMetadata(null));

        public UniDirectionStoryboard IncrementStoryboard
        {
            get
            {
                return (UniDirectionStoryboard)this.GetValue(IncrementStoryboardProperty);
            }
            set
            {
                this.SetValue(IncrementStoryboardProperty, value);
            }
        }

        public UniDirectionStoryboard DecrementStoryboard
        {
            get
            {
                return (UniDirectionStoryboard)this.GetValue(DecrementStoryboardProperty);
            }
            set
            {
                this.SetValue(DecrementStoryboardProperty, value);
            }
        }

        public BiDirectionStoryboard()
        {
        }

        /// <summary>
        /// Freezable cloning calls this to get an empty instance, and the base class then copies
        /// both dependency property values into it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BiDirectionStoryboard();
        }
    }
}

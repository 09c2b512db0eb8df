using System;
using System.ComponentModel;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// Holds the converted value of one property of a model and converts it again each time the
    /// model reports that property changed.
    /// </summary>
    public class ConvertedModel<TSource, TTarget> : ModelBase
    {
        private readonly INotifyPropertyChanged model;
        private readonly string propertyName;
        private readonly Func<TSource, TTarget> converter;
        private TTarget targetValue;

        public ConvertedModel(INotifyPropertyChanged model, string propertyName, Func<TSource, TTarget> converter)
        {
            this.model = model;
            this.propertyName = propertyName;
            this.converter = converter;
            this.model.PropertyChanged += Model_PropertyChanged;
            Convert();
        }

        public TTarget TargetValue
        {
            get { return targetValue; }
            private set { SetProperty(ref targetValue, value); }
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName)
            {
                Convert();
            }
        }

        private void Convert()
        {
            var value = (TSource)model.GetType().GetProperty(propertyName).GetValue(model, null);
            TargetValue = converter(value);
        }

        protected override void OnDispose()
        {
            model.PropertyChanged -= Model_PropertyChanged;
            base.OnDispose();
        }
    }
}

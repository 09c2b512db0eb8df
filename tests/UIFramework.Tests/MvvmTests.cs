using System.Collections.Generic;
using MelviNor.Client.UIFramework.ViewModel.Calendars;
using Xunit;

namespace UIFramework.Tests
{
    public class MvvmTests
    {
        [Fact]
        public void SettingAPropertyRaisesPropertyChangedOnlyWhenTheValueChanges()
        {
            var day = new Day();
            var raised = new List<string>();
            day.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            day.IsSelected = true;
            day.IsSelected = true;
            day.IsSelected = false;

            Assert.Equal(new[] { "IsSelected", "IsSelected" }, raised);
        }
    }
}

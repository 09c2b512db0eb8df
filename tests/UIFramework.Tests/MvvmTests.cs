using System.Collections.Generic;
using MelviNor.Client.UIFramework;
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

        [Fact]
        public void RelayCommandAsksItsPredicateAndRunsItsAction()
        {
            object executedWith = null;
            var command = new RelayCommand(p => executedWith = p, p => (int)p > 0);

            Assert.True(command.CanExecute(1));
            Assert.False(command.CanExecute(0));
            command.Execute(5);
            Assert.Equal(5, executedWith);
            Assert.True(new RelayCommand(p => { }).CanExecute(null));
        }
    }
}

using System;
using SmartAccessKey.Core;
using SmartAccessKey.Helpers;
using SmartAccessKey.Models;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace SmartAccessKey.Tests
{
    public class RuleTests
    {
        [Fact]
        public void AddLeadZerosPadsShortNumbersToTheDigitCountAndLeavesLongerOnes()
        {
            // Six zeros are added to reach ten digits; a twelve-digit number is returned unchanged
            // rather than cut.
            Assert.Equal("0000001234", "1234".AddLeadZeros(10));
            Assert.Equal("123456789012", "123456789012".AddLeadZeros(10));
        }

        [Fact]
        public void IsBusyChangesOnlyBetweenZeroAndOneAndTheCountNeverGoesBelowZero()
        {
            var viewModel = new ViewModel.ViewModel();
            var raised = 0;
            viewModel.PropertyChanged += (sender, e) => raised += e.PropertyName == nameof(viewModel.IsBusy) ? 1 : 0;

            viewModel.IncreaseBusyCount();
            viewModel.IncreaseBusyCount();
            Assert.True(viewModel.IsBusy);
            // The second increase moves the count from 1 to 2 and raises no further IsBusy change.
            Assert.Equal(1, raised);
            viewModel.DecreaseBusyCount();
            viewModel.DecreaseBusyCount();
            Assert.False(viewModel.IsBusy);
            Assert.Equal(2, raised);
            // A decrease at zero throws instead of going to -1.
            Assert.Throws<InvalidOperationException>(() => viewModel.DecreaseBusyCount());
        }

        [Fact]
        public void RemovingAnElementThatIsNotTheCurrentOneChangesNothing()
        {
            var wrapper = new BarcodeWriterWrapper();
            var replaced = new Image();
            var current = new Image();
            wrapper.AddElement(replaced);
            wrapper.AddElement(current);

            wrapper.RemoveElement(replaced);

            // Removing the earlier image leaves the last one added as current.
            Assert.True(wrapper.IsCurrentElement(current));
        }

        [Fact]
        public void ValueChangedEventArgsRefusesNull()
        {
            Assert.Throws<ArgumentNullException>(() => new ValueChangedEventArgs<string>(null));
        }
    }
}

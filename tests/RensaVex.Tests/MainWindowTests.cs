using System;
using BelneLia.RensaVex.Modules.StartPage;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>Start page: a web link opened without a title shows its own page, not the one shown before.</summary>
    public class MainWindowTests
    {
        [Fact]
        public void AWebLinkWithoutTitleIsOnlyTheSamePageForTheSameUri()
        {
            var shown = new BrowserScreenSubject { Uri = new Uri("http://localhost/first") };

            Assert.False(new BrowserScreenSubject { Uri = new Uri("http://localhost/second") }.SatisfiesScreenRequirements(shown));
            Assert.True(new BrowserScreenSubject { Uri = new Uri("http://localhost/first") }.SatisfiesScreenRequirements(shown));
        }
    }
}

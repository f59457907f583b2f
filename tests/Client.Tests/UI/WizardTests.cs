using System;
using System.Collections.Generic;
using ObraNia.UI.Windows;
using Xunit;

namespace Client.Tests.UI
{
    /// <summary>
    /// The wizard's page order (WizardBase, which Wizard shows in its host).
    /// </summary>
    public class WizardTests
    {
        /// <summary>
        /// A wizard whose next page is given by a function, recording what it shows and calls.
        /// </summary>
        private sealed class TestWizard : WizardBase
        {
            /// <summary>
            /// The wizard is passed in so that a page function can call BaseNext or use the page
            /// stack.
            /// </summary>
            public Func<TestWizard, object, string, object> Next;
            public readonly List<object> Shown = new List<object>();
            public readonly List<string> Calls = new List<string>();
            public object PageAtEnd;

            public void Run() { StartRun(); }
            public void Again() { Restart(); }
            /// <summary>
            /// The top of the stack is the current page.
            /// </summary>
            public Stack<object> PageStack { get { return Pages; } }
            public object BaseNext(object page, string result) { return base.GetNextPage(page, result); }

            protected override object GetNextPage(object page, string result)
            {
                // The first call has no page yet and is logged as "null".
                Calls.Add("next:" + (page ?? "null") + ":" + result);
                return Next(this, page, result);
            }

            protected override void OnShowPage(object previous, object page) { Shown.Add(page); }
            protected override void OnWizardStartRun() { Calls.Add("start"); }
            protected override void OnWizardPageCompleted(object page, string result) { Calls.Add("completed:" + page + ":" + result); }
            protected override void OnWizardCancelled() { Calls.Add("cancelled"); }

            protected override void OnWizardEndRun(bool cancelled)
            {
                Calls.Add("end:" + cancelled);
                // CurrentPage is read here because, once the run has ended, it is null.
                PageAtEnd = CurrentPage;
            }
        }

        private static TestWizard ThreePages()
        {
            return new TestWizard
            {
                Next = (w, page, result) =>
                {
                    if (page == null) return "p1";
                    // The base's next page on Back is the previous page.
                    if (result == "Back") return w.BaseNext(page, result);
                    if ((string)page == "p1") return "p2";
                    if ((string)page == "p2") return "p3";
                    // No page after p3 finishes the run.
                    return null;
                }
            };
        }

        [Fact]
        public void Run_ShowsPagesInOrderAndFinishesWhenNoPageFollows()
        {
            var wizard = ThreePages();
            WizardCompletedEventArgs completed = null;
            wizard.Completed += (s, e) => completed = e;

            wizard.Run();
            Assert.True(wizard.IsRunning);
            Assert.Equal("p1", wizard.CurrentPage);

            wizard.ForcePageTransition("Next");
            wizard.ForcePageTransition("Next");
            Assert.Equal("p3", wizard.CurrentPage);
            wizard.ForcePageTransition("Finish");

            Assert.False(wizard.IsRunning);
            Assert.Null(wizard.CurrentPage);
            // Finishing shows a null page after the last one.
            Assert.Equal(new object[] { "p1", "p2", "p3", null }, wizard.Shown);
            Assert.Equal("p3", wizard.PageAtEnd);
            Assert.Equal("Finish", completed.Result);
            Assert.False(completed.Cancelled);
            // Each page is reported completed before the next page is asked for; the first request
            // has an empty result.
            Assert.Equal(new[] { "start", "next:null:", "completed:p1:Next", "next:p1:Next", "completed:p2:Next", "next:p2:Next",
                "completed:p3:Finish", "next:p3:Finish", "end:False" }, wizard.Calls);
        }

        [Fact]
        public void Back_ReturnsToThePreviousPage()
        {
            var wizard = ThreePages();
            wizard.Run();
            wizard.ForcePageTransition("Next");
            wizard.ForcePageTransition("Next");

            wizard.ForcePageTransition("Back");
            Assert.Equal("p2", wizard.CurrentPage);
            // ToArray lists a stack from its top, so the current page p2 comes first.
            Assert.Equal(new object[] { "p2", "p1" }, wizard.PageStack.ToArray());

            wizard.ForcePageTransition("Back");
            Assert.Equal("p1", wizard.CurrentPage);
            Assert.Single(wizard.PageStack);
        }

        [Fact]
        public void Back_OnTheFirstPageStaysThere()
        {
            var wizard = ThreePages();
            wizard.Run();
            // With only one page on the stack, Back keeps the wizard running on it.
            wizard.ForcePageTransition("Back");

            Assert.True(wizard.IsRunning);
            Assert.Equal("p1", wizard.CurrentPage);
            Assert.Single(wizard.PageStack);
        }

        [Fact]
        public void ReturningTheCurrentPageKeepsTheWizardOnIt()
        {
            var wizard = new TestWizard
            {
                Next = (w, page, result) => page == null ? "menu" : w.PageStack.Pop()
            };
            wizard.Run();
            wizard.ForcePageTransition("About");
            wizard.ForcePageTransition("About");

            Assert.True(wizard.IsRunning);
            Assert.Equal("menu", wizard.CurrentPage);
            // After two transitions to the same page the stack still holds one entry.
            Assert.Single(wizard.PageStack);
        }

        [Fact]
        public void Cancel_EndsCancelledWithoutAskingForANextPage()
        {
            var wizard = ThreePages();
            WizardCompletedEventArgs completed = null;
            wizard.Completed += (s, e) => completed = e;
            wizard.Run();
            wizard.ForcePageTransition("Next");

            wizard.ForcePageTransition("Cancel");

            Assert.False(wizard.IsRunning);
            Assert.Equal("Cancel", completed.Result);
            Assert.True(completed.Cancelled);
            // Cancel completes the page, then cancels, then ends, without asking for a next page.
            Assert.Equal(new[] { "completed:p2:Cancel", "cancelled", "end:True" }, wizard.Calls.GetRange(wizard.Calls.Count - 3, 3));
            Assert.DoesNotContain("next:p2:Cancel", wizard.Calls);
        }

        [Fact]
        public void Close_EndsARunningWizardCancelledWithTheCloseResult()
        {
            var wizard = ThreePages();
            var results = new List<WizardCompletedEventArgs>();
            wizard.Completed += (s, e) => results.Add(e);

            // Close before Run does nothing.
            wizard.Close();
            Assert.Empty(results);

            wizard.Run();
            wizard.Close();
            // A second Close after the run has ended raises no second Completed event.
            wizard.Close();

            var only = Assert.Single(results);
            Assert.Equal("Close", only.Result);
            Assert.True(only.Cancelled);
            Assert.Equal("p1", wizard.PageAtEnd);
        }

        [Fact]
        public void NoFirstPage_FinishesAtOnce()
        {
            // Returning null for the first page ends the run at once.
            var wizard = new TestWizard { Next = (w, page, result) => null };
            WizardCompletedEventArgs completed = null;
            wizard.Completed += (s, e) => completed = e;

            wizard.Run();

            Assert.False(wizard.IsRunning);
            // The run ends with an empty result and is not cancelled.
            Assert.Equal(string.Empty, completed.Result);
            Assert.False(completed.Cancelled);
        }

        [Fact]
        public void Restart_GoesBackToTheFirstPage_AndTransitionsNeedARunningWizard()
        {
            var wizard = ThreePages();
            // Before Run, neither a transition nor Restart calls anything.
            wizard.ForcePageTransition("Next");
            wizard.Again();
            Assert.Empty(wizard.Calls);

            wizard.Run();
            // Running again while running is ignored: "start" appears only once.
            wizard.Run();
            wizard.ForcePageTransition("Next");
            // Restart brings back the first page with a stack of one.
            wizard.Again();

            Assert.Equal("p1", wizard.CurrentPage);
            Assert.Single(wizard.PageStack);
            Assert.Single(wizard.Calls, c => c == "start");
        }
    }
}

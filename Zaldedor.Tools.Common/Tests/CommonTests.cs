/*
 * Exercises the shared helpers: an event aggregator that hands published strings to registered
 * listeners, the StringValue attribute on enum members, a cross-thread invoker for controls, a
 * control factory, a flag waiter and an event-raising base class. Both aggregator tests create
 * their aggregator with a plain SynchronizationContext and remove every listener at the end.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using Zaldedor.Tools.Common;
using Zaldedor.Tools.Common.Attributes;
using Zaldedor.Tools.Common.EventAggregator;
using Zaldedor.Tools.Common.ExtensionMethods;
using Zaldedor.Tools.Common.Interfaces;

namespace Zaldedor.Tools.Common.Tests
{
    [TestFixture]
    public class CommonTests
    {
        private class Listener : IListener<string>
        {
            public readonly List<string> Received = new List<string>();
            public void HandleEvent(string subject) { Received.Add(subject); }
        }

        private class OneShotListener : IListener<string>
        {
            public IEventAggregator Aggregator;
            public int Received;
            /// <summary>
            /// Removing itself inside its own handler changes the listener list while an event is
            /// being delivered, which is the case the second aggregator test exercises.
            /// </summary>
            public void HandleEvent(string subject) { Received++; Aggregator.RemoveListener(this); }
        }

        private enum Labelled
        {
            [StringValue("with label")] WithLabel,
            WithoutLabel
        }

        private class Sender : EventSender
        {
            public event EventDelegate Happened;
            public void Raise() { FireEvent(Happened); }
        }

        private bool _flag;

        [Test]
        public void PublishedEventReachesAddedListenersOnly()
        {
            // The assertions run right after PublishEvent returns, so with this context delivery
            // is expected to have finished by then.
            IEventAggregator aggregator = EventAggregatorFactory.CreateEventAggregator(new SynchronizationContext());
            var first = new Listener();
            var second = new Listener();
            aggregator.AddListener(first);
            aggregator.AddListener(second);
            // The duplicate add must not double delivery: exactly one copy of the event is
            // expected below.
            aggregator.AddListener(first);
            aggregator.RemoveListener(second);

            // Publishing through GetEventAggregator rather than the local variable also requires
            // that the factory return the aggregator just created.
            EventAggregatorFactory.GetEventAggregator().PublishEvent("panel loaded");

            Assert.AreEqual(new[] { "panel loaded" }, first.Received);
            Assert.IsEmpty(second.Received);
            aggregator.RemoveAll();
        }

        [Test]
        public void ListenerRemovedByItsOwnHandlerLeavesTheOthersServed()
        {
            IEventAggregator aggregator = EventAggregatorFactory.CreateEventAggregator(new SynchronizationContext());
            var oneShot = new OneShotListener { Aggregator = aggregator };
            var other = new Listener();
            aggregator.AddListener(oneShot);
            aggregator.AddListener(other);

            aggregator.PublishEvent("first");
            aggregator.PublishEvent("second");

            // The one-shot listener sees only the first event, while the other listener still gets
            // both, in order.
            Assert.AreEqual(1, oneShot.Received);
            Assert.AreEqual(new[] { "first", "second" }, other.Received);
            aggregator.RemoveAll();
        }

        [Test]
        public void GetStringValueReadsTheAttribute()
        {
            Assert.AreEqual("with label", Labelled.WithLabel.GetStringValue());
            Assert.IsNull(Labelled.WithoutLabel.GetStringValue());
        }

        [Test]
        public void SafeInvokerRunsOnTheControlsThread()
        {
            using (var control = new Control())
            {
                // Creating the control and reading Handle create its window on the test thread, so
                // that thread's id is the one the delegate should report.
                control.CreateControl();
                var handle = control.Handle;
                int uiThread = Thread.CurrentThread.ManagedThreadId;
                int ranOn = -1;
                var worker = new Thread(() => SafeInvoker.Invoke(control, () => ranOn = Thread.CurrentThread.ManagedThreadId));
                worker.Start();
                // Joining with a 10 ms timeout and calling DoEvents between tries keeps this
                // thread pumping messages, so a call marshalled through the control's message
                // queue can run instead of waiting forever behind a blocked Join.
                while (!worker.Join(10))
                {
                    Application.DoEvents();
                }

                Assert.AreEqual(uiThread, ranOn);
            }
        }

        [Test]
        public void ControlLoaderCreatesTheNamedControl()
        {
            var id = new ControlID(typeof(Button).Assembly.Location, typeof(Button).FullName, new object[0]);

            Assert.IsInstanceOf<Button>(ControlLoader.Load(id));
        }

        [Test]
        public void WaitForFlagSeesAFlagSetByAnotherThread()
        {
            // A field, so the worker's lambda and the ref argument reach the same storage; it is
            // reset because NUnit reuses the fixture instance across tests.
            _flag = false;
            new Thread(() => { Thread.Sleep(100); _flag = true; }).Start();

            Assert.IsTrue(WaitForFlag.Wait(ref _flag, 5));
            // Wait is expected to clear the flag after seeing it set, so the next call finds it
            // false and must return false.
            Assert.IsFalse(_flag);
            Assert.IsFalse(WaitForFlag.Wait(ref _flag, 1));
        }

        [Test]
        public void FireEventRaisesTheEvent()
        {
            var sender = new Sender();
            int raised = 0;
            sender.Happened += () => raised++;

            sender.Raise();

            Assert.AreEqual(1, raised);
        }
    }
}

// Tests routed events on plain DependencyObjects and 3D children (AddHandler/RemoveHandler/
// RaiseEvent): the route through RoutedEvent.LogicalParentProperty, routing strategies, Handled
// with handledEventsToo, class-handler order and argument checks.
using System;
using System.Collections.Generic;
using System.Windows;
using Dornezo.Windows.Media.Media3D;
using Xunit;

namespace Dornezo.Windows.Tests
{
    public class RoutedEventTests
    {
        /// <summary>
        /// A bare DependencyObject subclass: it has no parent link of its own, so a route beyond it
        /// exists only when RoutedEvent.LogicalParentProperty is set, as ChildOf does.
        /// </summary>
        private class Node : DependencyObject
        {
        }

        /// <summary>
        /// Derives from Node so that class handlers registered on a derived type and on its base
        /// type can both match one instance.
        /// </summary>
        private class LeafNode : Node
        {
        }

        /// <summary>
        /// Each call registers a new RoutedEvent object even though the name "Ping" repeats. Each
        /// test calls it once, so class handlers registered in one test are tied to that test's
        /// event.
        /// </summary>
        private static RoutedEvent Register(RoutingStrategy strategy)
        {
            return EventManager.RegisterRoutedEvent("Ping", strategy, typeof(EventHandler<RadRoutedEventArgs>), typeof(RoutedEventTests));
        }

        /// <summary>
        /// Because the handler ORs its flag into Handled, a handler built with handle false never
        /// clears Handled once an earlier handler has set it.
        /// </summary>
        private static EventHandler<RadRoutedEventArgs> Log(List<string> log, string name, bool handle = false)
        {
            return (sender, e) =>
            {
                log.Add(name);
                e.Handled |= handle;
            };
        }

        /// <summary>
        /// The parent is stored wrapped in a WeakReference, so this link alone does not keep the
        /// parent alive. The new() constraint lets Node and LeafNode be built here.
        /// </summary>
        private static T ChildOf<T>(DependencyObject parent) where T : DependencyObject, new()
        {
            var child = new T();
            child.SetValue(RoutedEvent.LogicalParentProperty, new WeakReference(parent));
            return child;
        }

        [Fact]
        public void RaiseEvent_On3DChild_RunsClassHandlerThenBubblesThroughContainerToViewport()
        {
            Sta.Run(() =>
            {
                RoutedEvent ping = Register(RoutingStrategy.Bubble);
                var log = new List<string>();
                // A class handler for ModelVisual3D runs on the child before the child's instance
                // handlers, so "class" opens every segment of the log.
                EventManager.RegisterClassHandler(typeof(ModelVisual3D), ping, Log(log, "class"));
                var viewport = new Viewport3D();
                var child = new ModelVisual3D();
                viewport.Children.Add(child);
                // The delegate is kept in a variable because RemoveHandler needs the same instance
                // that was added.
                EventHandler<RadRoutedEventArgs> onChild = Log(log, "child");
                child.AddHandler(ping, onChild);
                viewport.AddHandler(ping, Log(log, "viewport"));

                // After routing, both Source and OriginalSource still name the element that raised
                // the event.
                var args = new RadRoutedEventArgs(ping);
                child.RaiseEvent(args);
                Assert.Same(child, args.Source);
                Assert.Same(child, args.OriginalSource);

                child.RemoveHandler(ping, onChild);
                // The "|" entries split the log into the four raises, so one string assertion
                // checks all of them.
                log.Add("|");
                child.RaiseEvent(new RadRoutedEventArgs(ping));

                // Leaving the viewport clears the logical parent, so the route ends at the child.
                viewport.Children.Remove(child);
                log.Add("|");
                child.RaiseEvent(new RadRoutedEventArgs(ping));

                // Inside a container, the route runs from the element through the container to the viewport.
                var group = new ContainerUIElement3D();
                // The child is put in the group before the group joins the viewport, giving the
                // chain child, group, viewport.
                group.Children.Add(child);
                viewport.Children.Add(group);
                group.AddHandler(ping, Log(log, "group"));
                log.Add("|");
                child.RaiseEvent(new RadRoutedEventArgs(ping));

                // The four raises give: class, child and viewport with both instance handlers;
                // class and viewport once onChild is removed; class alone with no parent; class,
                // group and viewport through the container.
                Assert.Equal("class child viewport | class viewport | class | class group viewport", string.Join(" ", log));
            });
        }

        [Theory]
        [InlineData(RoutingStrategy.Tunnel, "root middle leaf")]
        [InlineData(RoutingStrategy.Direct, "leaf")]
        public void RaiseEvent_FollowsRoutingStrategy(RoutingStrategy strategy, string expected)
        {
            Sta.Run(() =>
            {
                RoutedEvent ping = Register(strategy);
                var log = new List<string>();
                var root = new Node();
                // Builds the chain root, middle, leaf, raised from the leaf. Tunnel visits the
                // root first and ends at the leaf, while Direct calls only the leaf's handlers.
                var middle = ChildOf<Node>(root);
                var leaf = ChildOf<Node>(middle);
                root.AddHandler(ping, Log(log, "root"));
                middle.AddHandler(ping, Log(log, "middle"));
                leaf.AddHandler(ping, Log(log, "leaf"));

                leaf.RaiseEvent(new RadRoutedEventArgs(ping));

                Assert.Equal(expected, string.Join(" ", log));
            });
        }

        [Fact]
        public void Handled_SkipsLaterHandlers_ExceptThoseAskingForHandledEvents()
        {
            Sta.Run(() =>
            {
                RoutedEvent ping = Register(RoutingStrategy.Bubble);
                var log = new List<string>();
                // Without a third argument, this class handler is skipped once the event is
                // Handled.
                EventManager.RegisterClassHandler(typeof(Node), ping, Log(log, "class"));
                // Passing true asks for handled events too, so this class handler also runs at the
                // parent after the child has set Handled.
                EventManager.RegisterClassHandler(typeof(Node), ping, Log(log, "class-too"), true);
                var parent = new Node();
                var child = ChildOf<Node>(parent);
                child.AddHandler(ping, Log(log, "child", handle: true));
                child.AddHandler(ping, Log(log, "child-after"));
                parent.AddHandler(ping, Log(log, "parent"));
                parent.AddHandler(ping, Log(log, "parent-too"), true);

                var args = new RadRoutedEventArgs(ping);
                child.RaiseEvent(args);

                Assert.True(args.Handled);
                // Trace: at the child, class and class-too run, then child sets Handled and
                // child-after is skipped. At the parent, class is skipped, class-too runs again,
                // parent is skipped and parent-too runs.
                Assert.Equal("class class-too child class-too parent-too", string.Join(" ", log));
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)] // the base class gains its handler later: the derived type is relinked
        public void ClassHandlers_RunDerivedThenBaseThenInstance(bool baseRegisteredFirst)
        {
            Sta.Run(() =>
            {
                RoutedEvent ping = Register(RoutingStrategy.Direct);
                var log = new List<string>();
                // In both registration orders, the expected log is the same: the derived type's
                // class handler runs first, then the base type's, then the instance handler.
                if (baseRegisteredFirst)
                {
                    EventManager.RegisterClassHandler(typeof(Node), ping, Log(log, "base"));
                }
                EventManager.RegisterClassHandler(typeof(LeafNode), ping, Log(log, "derived"));
                if (!baseRegisteredFirst)
                {
                    EventManager.RegisterClassHandler(typeof(Node), ping, Log(log, "base"));
                }
                var leaf = new LeafNode();
                leaf.AddHandler(ping, Log(log, "instance"));

                leaf.RaiseEvent(new RadRoutedEventArgs(ping));

                Assert.Equal("derived base instance", string.Join(" ", log));
            });
        }

        [Theory]
        [InlineData("no event", typeof(ArgumentNullException))]
        [InlineData("no handler", typeof(ArgumentNullException))]
        [InlineData("wrong handler type", typeof(ArgumentException))]
        public void AddHandler_RejectsBadArguments(string fault, Type expected)
        {
            Sta.Run(() =>
            {
                RoutedEvent ping = Register(RoutingStrategy.Bubble);
                // This handler type matches the one given to RegisterRoutedEvent, so only the
                // branch below changes which argument is bad.
                Delegate handler = new EventHandler<RadRoutedEventArgs>((s, e) => { });
                if (fault == "no event")
                {
                    ping = null;
                }
                else if (fault == "no handler")
                {
                    handler = null;
                }
                else
                {
                    // EventHandler is a different delegate type from the registered
                    // EventHandler<RadRoutedEventArgs>, which gives ArgumentException rather than
                    // ArgumentNullException.
                    handler = new EventHandler((s, e) => { });
                }

                Assert.Throws(expected, () => new Node().AddHandler(ping, handler));
            });
        }
    }
}

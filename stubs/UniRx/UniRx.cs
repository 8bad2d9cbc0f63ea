// Stand-in for the UniRx package, handing the operators' work on to System.Reactive. Time-based
// operators run on game time, as UniRx's main-thread scheduler does: one scheduler advanced each
// frame to the scaled game time, so a paused game (timeScale 0) holds them.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();

        public bool Equals(Unit other) { return true; }
    }

    /// <summary>
    /// Only Update is defined here, and TimerFrame ignores the value; UniRx's FrameCountType also
    /// has FixedUpdate and EndOfFrame.
    /// </summary>
    public enum FrameCountType { Update }

    public interface IObservable<T> : System.IObservable<T>
    {
    }

    internal sealed class Wrapped<T> : IObservable<T>
    {
        private readonly System.IObservable<T> source;

        public Wrapped(System.IObservable<T> source)
        {
            this.source = source;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return source.Subscribe(observer);
        }
    }

    /// <summary>The scheduler of game time, advanced by the engine each frame.</summary>
    internal sealed class GameTimeScheduler : VirtualTimeScheduler<TimeSpan, TimeSpan>
    {
        internal static readonly GameTimeScheduler Instance = new GameTimeScheduler();
        internal static readonly Subject<long> Frames = new Subject<long>();

        // Game time starts again at 0 when the engine is reset; the clock goes on from where it was.
        private double start, last = Time.time;

        // First used part way through a game, the clock starts at that game time.
        private GameTimeScheduler() : base(TimeSpan.FromSeconds(Time.time), Comparer<TimeSpan>.Default)
        {
            EngineLoop.BeforeUpdate += () => Frames.OnNext(EngineLoop.FrameCount);
            EngineLoop.AfterUpdate += () =>
            {
                if (Time.time < last)
                    start += last;
                last = Time.time;
                TimeSpan now = TimeSpan.FromSeconds(start + Time.time);
                try
                {
                    AdvanceTo(now > Clock ? now : Clock);
                }
                finally
                {
                    Stop();
                }
            };
        }

        protected override TimeSpan Add(TimeSpan absolute, TimeSpan relative) { return absolute + relative; }
        protected override DateTimeOffset ToDateTimeOffset(TimeSpan absolute) { return new DateTimeOffset(absolute.Ticks, TimeSpan.Zero); }
        protected override TimeSpan ToRelative(TimeSpan timeSpan) { return timeSpan; }
    }

    public static class Observable
    {
        private static IScheduler Game { get { return GameTimeScheduler.Instance; } }

        private static IObservable<T> Wrap<T>(System.IObservable<T> source) { return new Wrapped<T>(source); }

        public static IObservable<long> Interval(TimeSpan period) { return Wrap(Rx.Interval(period, Game)); }
        public static IObservable<long> Timer(TimeSpan dueTime) { return Wrap(Rx.Timer(dueTime, Game)); }

        /// <summary>
        /// Each value is the engine's frame count. UniRx's EveryUpdate sends 0, 1, 2 and on,
        /// counting from the subscription.
        /// </summary>
        public static IObservable<long> EveryUpdate() { return Wrap(GameTimeScheduler.Frames); }

        /// <summary>
        /// The value sent is the engine's frame count, where UniRx's TimerFrame sends 0. A
        /// dueTimeFrameCount of 0 or 1 skips nothing, so it fires on the next frame.
        /// </summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Wrap(Rx.Take(Rx.Skip(EveryUpdate(), Math.Max(0, dueTimeFrameCount - 1)), 1));
        }

        public static IObservable<T> Where<T>(this System.IObservable<T> source, Func<T, bool> predicate) { return Wrap(Rx.Where(source, predicate)); }
        public static IObservable<T> Take<T>(this System.IObservable<T> source, int count) { return Wrap(Rx.Take(source, count)); }
        public static IObservable<T> Delay<T>(this System.IObservable<T> source, TimeSpan dueTime) { return Wrap(Rx.Delay(source, dueTime, Game)); }
        public static IObservable<T> Throttle<T>(this System.IObservable<T> source, TimeSpan dueTime) { return Wrap(Rx.Throttle(source, dueTime, Game)); }
        public static IObservable<T> DistinctUntilChanged<T>(this System.IObservable<T> source) { return Wrap(Rx.DistinctUntilChanged(source)); }

        public static IObservable<IList<TSource>> Buffer<TSource, TWindowBoundary>(this System.IObservable<TSource> source, System.IObservable<TWindowBoundary> windowBoundaries)
        {
            return Wrap(Rx.Buffer(source, windowBoundaries));
        }

        /// <summary>Completes when the component is disabled or destroyed.</summary>
        public static IObservable<T> TakeUntilDisable<T>(this System.IObservable<T> source, Component component)
        {
            System.IObservable<Unit> disabled = Rx.Create<Unit>(observer =>
            {
                Action signal = () => observer.OnNext(Unit.Default);
                component.Disabled += signal;
                component.Destroyed += signal;
                return Disposable.Create(() =>
                {
                    component.Disabled -= signal;
                    component.Destroyed -= signal;
                });
            });
            return Wrap(Rx.TakeUntil(source, disabled));
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return System.ObservableExtensions.Subscribe(source, onNext);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
        {
            return System.ObservableExtensions.Subscribe(source, onNext, onCompleted);
        }
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposed when the component's object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            component.Destroyed += disposable.Dispose;
            return disposable;
        }
    }

    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        private readonly Subject<T> changes = new Subject<T>();
        private T value;

        public ReactiveProperty()
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        /// <summary>Subscribers hear a new value only when it differs from the current one.</summary>
        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                    return;
                this.value = value;
                changes.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return changes.Subscribe(observer);
        }

        public void Dispose()
        {
            changes.OnCompleted();
        }
    }

    /// <summary>
    /// Until the source sends a value, a subscriber here gets default(T) at once, and there is no
    /// Dispose to let go of the source. UniRx's ReadOnlyReactiveProperty built from a source alone
    /// sends nothing before the first value and is IDisposable.
    /// </summary>
    public class ReadOnlyReactiveProperty<T> : IObservable<T>
    {
        private readonly ReactiveProperty<T> latest = new ReactiveProperty<T>();

        internal ReadOnlyReactiveProperty(System.IObservable<T> source)
        {
            source.Subscribe(v => latest.Value = v);
        }

        public T Value { get { return latest.Value; } }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return latest.Subscribe(observer);
        }
    }

    public static class ReactivePropertyExtensions
    {
        public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this System.IObservable<T> source)
        {
            return new ReadOnlyReactiveProperty<T>(source);
        }
    }
}

namespace UniRx.Triggers
{
    /// <summary>
    /// Neither this trigger nor the 2D one below completes its stream when its object is destroyed,
    /// whereas UniRx's triggers send OnCompleted from OnDestroy.
    /// </summary>
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        private readonly Subject<Unit> update = new Subject<Unit>();

        private void Update()
        {
            update.OnNext(Unit.Default);
        }

        public IObservable<Unit> UpdateAsObservable()
        {
            return new Wrapped<Unit>(update);
        }
    }

    public class ObservableTrigger2DTrigger : MonoBehaviour
    {
        private readonly Subject<Collider2D> triggerEnter = new Subject<Collider2D>();

        private void OnTriggerEnter2D(Collider2D other)
        {
            triggerEnter.OnNext(other);
        }

        public IObservable<Collider2D> OnTriggerEnter2DAsObservable()
        {
            return new Wrapped<Collider2D>(triggerEnter);
        }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            return Trigger<ObservableUpdateTrigger>(component).UpdateAsObservable();
        }

        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this Component component)
        {
            return Trigger<ObservableTrigger2DTrigger>(component).OnTriggerEnter2DAsObservable();
        }

        private static T Trigger<T>(Component component) where T : Component
        {
            return component.GetComponent<T>() ?? component.gameObject.AddComponent<T>();
        }
    }
}

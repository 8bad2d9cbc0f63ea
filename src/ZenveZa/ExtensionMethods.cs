/*
 * Extension methods that tie delayed and repeating actions to a component's lifetime. Delay and
 * two DoActionEveryTime overloads pass the component on to Fu; the other two build their timer
 * with UniRx.
 */
using System;
using UniRx;
using UnityEngine;

namespace ZenveZa
{
    public static class ExtensionMethods
    {
        public static IDisposable Delay<T>(this T t, float timeSec, Action action) where T: Component
        {
            return Fu.Delay(timeSec, action, t);
        }

        public static IDisposable DoActionEveryTime<T>(this T t, float timeSec, int count, Action action,
            Action compeleteAction, bool doOnStart = false) where T : Component
        {
            return Fu.DoActionEveryTime(timeSec, count, action, compeleteAction, t, doOnStart);
        }

        public static IDisposable DoActionEveryTime<T>(this T t, float timeSec, int count, Action action, bool doOnStart = false)
            where T : Component
        {
            return Fu.DoActionEveryTime(timeSec, count, action, t, doOnStart);
        }

        public static IDisposable DoActionEveryTime<T>(this T t, float timeSec, System.Action action,
            System.Action compeleteAction, bool doOnStart = false) where T : Component
        {
            // A negative interval schedules nothing and returns null. doOnStart adds one immediate
            // call, so timeSec = 2 gives calls at 0, 2, 4 seconds and so on.
            if (timeSec < 0)
            {
                return null;
            }

            if (doOnStart)
            {
                action.Invoke();
            }

            // TakeUntilDisable ends the stream when the component is disabled, which completes it
            // and runs compeleteAction. AddTo disposes the subscription when the component's
            // GameObject is destroyed.
            return Observable.Interval(TimeSpan.FromSeconds(timeSec)).TakeUntilDisable(t).Subscribe((x) =>
            {
                action.Invoke();
            }, compeleteAction).AddTo(t);
        }

        public static IDisposable DoActionEveryTime<T>(this T t, float timeSec, System.Action action,
            bool doOnStart = false) where T : Component
        {
            if (timeSec < 0)
            {
                return null;
            }

            if (doOnStart)
            {
                action.Invoke();
            }

            // The same timer as the overload above, without a completion callback.
            return Observable.Interval(TimeSpan.FromSeconds(timeSec)).TakeUntilDisable(t).Subscribe((x) =>
            {
                action.Invoke();
            }).AddTo(t);
        }
    }
}

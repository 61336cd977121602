/*
 * Publish-subscribe in two layers: Broadcaster<T> keeps a handler list that outside code can only
 * subscribe to, and its nested MIC owns that instance and is the only way to call Say. Each
 * subscription returns an Action that removes the handler again. The non-generic Broadcaster wraps
 * a Broadcaster<object> so that handlers take no argument, and its MIC forwards Say with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 다채널 방송. 
/// 각 channel에 줄을 맞춘다.
/// </summary>
public class Broadcaster<T>
{
    List<Action<T>> handlers;

    /// <summary>
    /// Private, so only the nested MIC can create a broadcaster.
    /// </summary>
    Broadcaster()
    {
        handlers = new List<Action<T>>();
    }

    public Action Subscribe(Action<T> handler)
    {
        handlers.Add(handler);

        return () =>
        {
            handlers.Remove(handler);
        };
    }

    /// <summary>
    /// The wrapper removes itself before it calls the handler, so the handler runs at most once.
    /// canceler is assigned after Subscribe, which works because the wrapper only runs on a later
    /// Say.
    /// </summary>
    public Action SubscribeOnce(Action<T> handler)
    {
        Action canceler = null;

        Action<T> oneWayHandler = (word) =>
        {
            canceler();
            handler(word);
        };

        canceler = Subscribe(oneWayHandler);


        return canceler;
    }

    public class MIC
    {
        public readonly Broadcaster<T> Broadcaster;

        public MIC()
        {
            Broadcaster = new Broadcaster<T>();
        }

        public void Say(T word)
        {
            // Iterating a copy lets handlers unsubscribe during dispatch, as SubscribeOnce
            // wrappers do.
            foreach (var handler in Broadcaster.handlers.ToArray())
            {
                handler(word);
            }
        }
    }
}

public class Broadcaster
{
    Broadcaster<object> impl;

    Broadcaster(Broadcaster<object> _impl)
    {
        impl = _impl;
    }

    public Action Subscribe(Action handler)
    {
        return impl.Subscribe((word) =>
        {
            handler();
        });
    }

    public Action SubscribeOnce(Action handler)
    {
        return impl.SubscribeOnce((word) =>
        {
            handler();
        });
    }

    public class MIC
    {
        public readonly Broadcaster Broadcaster;
        Broadcaster<object>.MIC impl;

        public MIC()
        {
            impl = new Broadcaster<object>.MIC();
            Broadcaster = new Broadcaster(impl.Broadcaster);
        }

        public void Say()
        {
            impl.Say(null);
        }
    }
}

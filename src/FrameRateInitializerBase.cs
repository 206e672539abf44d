/*
 * Sets Unity's target frame rate to 60, then fires one static event shared by all instances. The
 * actions passed to RegisterInitializers are the handlers of that event and run in the order they
 * were registered.
 */
using System;

public abstract class FrameRateInitializerBase
{
    public delegate void InitializedHandler();
    static event InitializedHandler InitializeDone;
  
    public abstract void QueueInitializers(params Action[] initializers);

    protected void OnInitialized()
    {
        RaiseInitialized();
    }

    virtual public void RegisterInitializers(params Action[] initializers)
    {
        foreach (var initializer in initializers)
        {
            // Each action is wrapped in a new lambda, so it can't be removed through Initialized
            // and runs again on every later raise.
            Initialized += () => initializer();
        }
    }

    virtual public void ApplyFrameRateAndStart()
    {
        UnityEngine.Application.targetFrameRate = 60;
        OnInitialized();
    }

    static void RaiseInitialized()
    {
        // Copying to a local keeps the null check and the call on the same delegate.
        var handler = InitializeDone;
        if (handler != null) handler();
    }

    static public event InitializedHandler Initialized 
    { 
        add 
        { 
            InitializeDone += value; 
        }
        remove
        {
            InitializeDone -= value;
        }
    }

}

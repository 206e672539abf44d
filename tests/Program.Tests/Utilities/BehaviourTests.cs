using System;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Program.Tests.Utilities
{
	public class BehaviourTests : EngineTest
	{
		sealed class Probe : ExtentionBehaviour
		{
			public void CallLater(Action callback, float delay) => StartDelayedCallA(callback, delay);
		}

		sealed class Initializer : FrameRateInitializerBase
		{
			public override void QueueInitializers(params Action[] initializers) => RegisterInitializers(initializers);
		}

		[Fact]
		public void ExtentionBehaviourCallsListenersAndDelayedCalls()
		{
			Probe probe = new GameObject("probe").AddComponent<Probe>();
			ExtentionBehaviour.EventPayload got = null;
			int calls = 0;
			Action<ExtentionBehaviour.EventPayload> second = p => calls++;
			Action<ExtentionBehaviour.EventPayload> first = p => { got = p; probe.removeEventListener(0, second); };
			probe.addEventListener(new[] { 0, 1 }, first);
			probe.addEventListener(0, second);
			probe.callEvent(0, "d");
			Assert.Equal("d", got.Data);
			Assert.Same(probe, got.Sender);
			Assert.Equal(0, calls);
			probe.removeEventListener(0, first);
			probe.callEvent(1);
			Assert.Equal(1, got.EventType);
			probe.removeEvent(1);
			got = null;
			probe.callEvent(1);
			Assert.Null(got);

			bool hit = false;
			probe.CallLater(() => hit = true, 0.1f);
			EngineHost.Step(0.05f);
			Assert.False(hit);
			EngineHost.Step(0.06f);
			Assert.True(hit);
		}

		[Fact]
		public void FrameRateInitializerSetsTheRateAndRunsTheInitializers()
		{
			int runs = 0;
			var initializer = new Initializer();
			initializer.QueueInitializers(() => runs++, () => runs += 10);
			Assert.Equal(0, runs);
			initializer.ApplyFrameRateAndStart();
			Assert.Equal(60, Application.targetFrameRate);
			Assert.Equal(11, runs);
		}

		[Fact]
		public void ComponentHolderCreatesAndReleasesItsObject()
		{
			var holder = new ComponentHolder(typeof(CoroutineManager), "held", "label", "key");
			holder.EnsureDefaultAttached();
			GameObject held = holder.Instance;
			Assert.NotNull(held.GetComponent<CoroutineManager>());
			Assert.Same(held, GameObject.Find("held"));
			holder.EnsureDefaultAttached();
			Assert.Same(held, holder.Instance);
			holder.ReleaseInstance();
			Assert.Null(holder.Instance);
			EngineHost.Step(0.1f);
			Assert.True(held == null);
		}

		[Fact]
		public void CountdownTimerFiresOnceOrRepeatedly()
		{
			int once = 0, repeated = 0;
			var oneShot = new CountdownTimer(() => Interlocked.Increment(ref once), 20f, true);
			var repeating = new CountdownTimer(() => Interlocked.Increment(ref repeated), 20f, false);
			repeating.StartRepeating(20f);
			Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref repeated) >= 3 && Volatile.Read(ref once) == 1, 3000));
			oneShot.Restart(20f);
			Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref once) == 2, 3000));
			int before = Volatile.Read(ref repeated);
			repeating.RestartOnce(20f);
			Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref repeated) > before, 3000));
			Thread.Sleep(100);
			int settled = Volatile.Read(ref repeated);
			Thread.Sleep(100);
			Assert.Equal(settled, Volatile.Read(ref repeated));
			Assert.Equal(2, Volatile.Read(ref once));
		}
	}
}

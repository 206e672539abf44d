using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Program.Tests.Utilities
{
	public class HostTests : EngineTest
	{
		sealed class ByScrambledName : EngineBase { public readonly List<TimeSpan> Ticks = new List<TimeSpan>(); public void LBCOOGPJBAN(TimeSpan dt) => Ticks.Add(dt); }
		sealed class ByUpdate : EngineBase { public readonly List<TimeSpan> Ticks = new List<TimeSpan>(); public void Update(TimeSpan dt) => Ticks.Add(dt); }
		sealed class ByHeartbeat : EngineBase { public readonly List<TimeSpan> Ticks = new List<TimeSpan>(); public void OnHeartbeatUpdate(TimeSpan dt) { Ticks.Add(dt); throw new InvalidOperationException(); } }

		[Fact]
		public void HeartbeatSendsEachSubscriberTheElapsedTime()
		{
			var notifier = new ElapsedNotifier();
			var a = new ByScrambledName();
			var b = new ByUpdate();
			var c = new ByHeartbeat();
			var gone = new ByUpdate();
			notifier.Subscribe(c);
			notifier.Subscribe(a);
			notifier.Subscribe(b);
			notifier.Subscribe(gone);
			notifier.Unsubscribe(gone);
			notifier.PublishElapsed();
			Thread.Sleep(50);
			notifier.PublishElapsed();
			foreach (List<TimeSpan> ticks in new[] { a.Ticks, b.Ticks, c.Ticks })
				Assert.True(Assert.Single(ticks) >= TimeSpan.FromMilliseconds(40));
			Assert.Empty(gone.Ticks);
		}

		[Fact]
		public void RoutinerRunsRoutinesDelayedCallsAndUpdates()
		{
			bool hit = false;
			int updates = 0, steps = 0;
			Routiner.GoDelayed(() => hit = true, 0.2f);
			Routiner.AddUpdate(() => updates++);
			Coroutine counting = Routiner.Go(Count(() => steps++));
			EngineHost.Step(0.1f);
			EngineHost.Step(0.1f);
			Assert.False(hit);
			Routiner.Stop(counting);
			EngineHost.Step(0.1f);
			Assert.True(hit);
			Assert.Equal(3, updates);
			Assert.Equal(3, steps);
			Assert.NotNull(GameObject.Find("_routine"));
		}

		[Fact]
		public void CoroutineManagerPausesWithTheAppAndStops()
		{
			int steps = 0;
			IEnumerator routine = Count(() => steps++);
			Assert.Same(routine, CoroutineManager.GetInstanceState().StartTrackedB(routine));
			EngineHost.Step(0.1f);
			Assert.Equal(1, steps);
			EngineHost.Pause(true);
			EngineHost.Run(3, 0.1f);
			Assert.Equal(1, steps);
			EngineHost.Pause(false);
			EngineHost.Step(0.1f);
			Assert.Equal(2, steps);
			CoroutineManager.Instance.StopRoutine(routine);
			EngineHost.Run(3, 0.1f);
			Assert.Equal(2, steps);
		}

		static IEnumerator Count(Action step)
		{
			while (true)
			{
				step();
				yield return null;
			}
		}
	}
}

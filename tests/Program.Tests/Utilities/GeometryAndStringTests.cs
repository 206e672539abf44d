using UnityEngine;
using Xunit;

namespace Program.Tests.Utilities
{
	public class GeometryAndStringTests : EngineTest
	{
		[Fact]
		public void SegmentGeometryFindsLinesHitsAndAngles()
		{
			Vector32 line = SegmentGeometry.MakeLineFromEndpoints(new Vector2(0f, 0f), new Vector2(2f, 0f));
			Assert.Equal((0f, 1f, 0f), (line.X, line.Y, line.Z));

			Vector2 onA = default, onB = default;
			Assert.True(SegmentGeometry.SweepHitFifteenth(new Vector2(0f, 0f), new Vector2(2f, 0f), 0f, new Vector2(1f, -1f), new Vector2(1f, 1f), 0f, ref onA, ref onB, null, null));
			Assert.Equal((1f, 0f), (onA.x, onA.y));
			Assert.Equal((1f, 0f), (onB.x, onB.y));
			onA = default;
			Assert.True(SegmentGeometry.SweepHitFifteenth(new Vector2(0f, 0f), new Vector2(2f, 0f), 0.1f, new Vector2(1f, -1f), new Vector2(1f, 1f), 0.1f, ref onA, ref onB, line, null));
			Assert.True(onA == new Vector2(1f, 0f));
			Assert.True(SegmentGeometry.SweepHitFifteenth(new Vector2(0f, 0f), new Vector2(2f, 0f), 0.25f, new Vector2(2.3f, 0.2f), new Vector2(2.3f, 1f), 0.25f, ref onA, ref onB, null, null));
			Assert.True(onA == new Vector2(2f, 0f) && onB == new Vector2(2.3f, 0f));
			Assert.True(SegmentGeometry.SweepHitFifteenth(new Vector2(0f, 0f), new Vector2(2f, 0f), 0.25f, new Vector2(1f, 0.3f), new Vector2(1f, 2f), 0.25f, ref onA, ref onB, null, null));
			Assert.True(onA == new Vector2(1f, 0f) && onB == new Vector2(1f, 0.3f));
			Assert.False(SegmentGeometry.SweepHitFifteenth(new Vector2(0f, 0f), new Vector2(2f, 0f), 0.25f, new Vector2(0f, 1f), new Vector2(2f, 1f), 0.25f, ref onA, ref onB, null, null));

			Assert.Equal(Mathf.PI / 2f, SegmentGeometry.UnitAngle(new Vector2(1f, 0f), new Vector2(0f, 3f)), 5);
			Assert.Equal(-90f, SegmentGeometry.UnitAngleInDegrees(new Vector2(1f, 0f), new Vector3(0f, -1f, 5f)), 3);
		}

		[Fact]
		public void StringHelpersChangeCaseAndPrefixWords()
		{
			Assert.Equal("fooBarBaz", "foo-bar_baz".ToCamelCase());
			Assert.Equal("FooBar", "foo-bar".ToPascalCase());
			Assert.Equal("hello_world_again", "HelloWorld-again".PrefixCamelWords("_"));
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using BBQCoaster.Example;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Groups;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Parts;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Probability;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Paths;
using UnityEngine;
using Xunit;
using static BBQCoaster.Tests.Helpers;

namespace BBQCoaster.Tests
{
    public class PathRulesTests
    {
        private static PartConfig Part(int group, int interval, int maxCount) =>
            Wiring.Asset<HillConfig>("Hill").Set("groupConfig",
                Wiring.Asset<GroupConfig>("Group").Set("group", group).Set("interval", interval).Set("maxCount", maxCount));

        [Fact]
        public void CanSpawnLimitsARunToMaxCountThenWaitsMoreThanTheInterval()
        {
            var part = Part(1, 3, 2);
            Assert.True(part.CanSpawn(0));

            part.UpdateSpawnIndex(10, 1);
            Assert.True(part.CanSpawn(11));
            part.UpdateSpawnIndex(11, 1);
            Assert.False(part.CanSpawn(12));
            Assert.False(part.CanSpawn(14));
            Assert.True(part.CanSpawn(15));

            part.UpdateSpawnIndex(15, 1);
            Assert.True(part.CanSpawn(16));
            part.UpdateSpawnIndex(16, 2);
            part.UpdateSpawnIndex(17, 2);
            Assert.True(part.CanSpawn(16));
        }

        [Fact]
        public void ASpawnLimitOfZeroTurnsTheGateOff()
        {
            foreach (var part in new[] { Part(1, 0, 1), Part(1, 3, 0) })
            {
                part.UpdateSpawnIndex(5, 1);
                part.UpdateSpawnIndex(6, 1);
                Assert.True(part.CanSpawn(7));
            }
        }

        private static void Chance(PartConfig part, float chance) =>
            part.Get<ProbabilityConfig>("probability").Probability = Wiring.Map(0, 1, chance, chance);

        [Fact]
        public void TheDrawTakesOnlyWeightedPartsAndFallsThroughToAJoinWhenTheGateCloses()
        {
            var game = GameScene.Build();
            Chance(game.Parts.hills[0], 0);
            Chance(game.Parts.loops[0], 0);
            var joinLength = game.PartProvider.Get<H.Games.BBQCoaster.Scripts.Paths.Config.Segments.SegmentConfig>("joinConfig").Length;

            var ramp = game.PartProvider.CreateRandomPart(Vector3.zero);
            var join = game.PartProvider.CreateRandomPart(Vector3.zero);

            Assert.Equal(2, ramp.Segments.Length);
            Assert.Single(join.Segments);
            Assert.InRange(join.End.x, joinLength.Min, joinLength.Max);
            Assert.Empty(join.Activators);
        }

        [Fact]
        public void TestModeCyclesTheStoredPartsAndLoopsCarryTheirActivators()
        {
            var game = GameScene.Build();
            game.TestParts.testMode = true;
            game.Frames(10);
            var provider = game.PartProvider;
            var made = game.Path.Get<List<Part>>("parts").Count(p => p.Segments.Length > 1) - 1;

            var parts = Enumerable.Range(0, 4).Select(_ => provider.CreateRandomPart(Vector3.zero)).ToArray();
            var shape = new[] { 2, 6, 2 };
            for (var i = 0; i < 4; i++)
                Assert.Equal(shape[(made + i) % 3], parts[i].Segments.Length);

            var loop = parts.First(p => p.Segments.Length == 6);
            var way = loop.Activators[0].Target as ActivableCollider;
            var entry = loop.Deactivators[0].Target as DeactivableCollider;
            Assert.False(way.GetComponent<Collider2D>().enabled);
            loop.Activators[0].SendMessage("OnTriggerEnter2D", game.LeadTrigger);
            Assert.True(way.GetComponent<Collider2D>().enabled);
            Assert.True(entry.GetComponent<Collider2D>().enabled);
            loop.Deactivators[0].SendMessage("OnTriggerEnter2D", game.LeadTrigger);
            Assert.False(entry.GetComponent<Collider2D>().enabled);
        }

        [Fact]
        public void SegmentsDrawFinerThanTheyCollideAndJoinFlatAtTheirEnds()
        {
            var game = Game();
            var factory = game.Root.GetComponentsInChildren<SegmentFactory>()[0];

            var line = factory.CreateLine(Vector3.zero, new Vector3(10, 0));
            var linePoints = line.GetComponent<LineRenderer>().positions;
            var edge = line.GetComponent<EdgeCollider2D>().points;
            Assert.Equal(linePoints.Count / 2 + 1, edge.Length);
            for (var i = 0; i < edge.Length - 1; i++)
                Near(linePoints[2 * i], edge[i]);
            Near(new Vector3(10, 0), edge.Last());

            var curve = factory.CreateCurve(Vector3.zero, new Vector3(10, 5), 0, 0, 0.5f);
            var drawn = curve.GetComponent<LineRenderer>().positions;
            var collides = curve.GetComponent<EdgeCollider2D>().points;
            var joins = factory.Get<int>("joinPoints");
            Assert.Equal((drawn.Count - 2 * joins) / 2 + 1, collides.Length);
            Near(Vector3.zero, drawn[0]);
            Near(new Vector3(10, 5), drawn.Last());
            for (var i = 1; i <= joins; i++)
            {
                Assert.Equal(0, drawn[i].y);
                Assert.True(drawn[i].x > drawn[i - 1].x);
                Assert.Equal(5, drawn[drawn.Count - 1 - i].y);
            }
        }

        [Fact]
        public void RebuildForAPlaceInNoPartKeepsThePartsAndPutsARampBeforeThem()
        {
            var game = Game();
            var parts = game.Path.Get<List<Part>>("parts");
            var before = parts.ToArray();

            game.Path.RebuildForContinue(new Vector3(100000, 0));

            Assert.Equal(before, parts.Skip(1));
            Near(before[0].Start, parts[0].End);
            Assert.Null(game.Path.GetSegment(new Vector3(100000, 0)));
        }

        [Fact]
        public void CurvesRunExactlyFromTheFirstToTheLastControlPoint()
        {
            var control = new[] { new Vector3(0.1f, 0.3f), new Vector3(3, 7), new Vector3(6, -2), new Vector3(10.7f, 1.9f) };

            var points = BeziersCurves.GetCurve(control, 2);
            var length = Enumerable.Range(1, points.Length - 1).Sum(i => (points[i] - points[i - 1]).magnitude);

            Assert.Equal(control[0], points[0]);
            Assert.Equal(control[3], points.Last());
            Assert.InRange(points.Length, length * 2 - 2, length * 2 + 2);
            Assert.Equal(2, BeziersCurves.GetCurve(control, 0).Length);
        }

        [Fact]
        public void ExtendedRangesHoldTheirEndValuesOutsideTheArgumentRange()
        {
            var range = Wiring.Map(10, 20, 1, 3);

            Assert.Equal(1, range.GetValue(-5));
            Assert.Equal(1, range.GetValue(10));
            Near(2, range.GetValue(15));
            Assert.Equal(3, range.GetValue(20));
            Assert.Equal(3, range.GetValue(1000));
            Assert.Equal(0, new ExtendedFloatRange().GetValue(5));
        }
    }
}

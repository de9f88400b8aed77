/*
 * Builds track parts by asking the segment factory for lines, slopes, ramps and curves and
 * bundling them into a Part with any activators and deactivators. Each method starts at a given
 * point and places each new segment from where the last one ended. The loop is the only part that
 * creates activators and deactivators and links them to colliders on its own curves.
 */
using H.Games.BBQCoaster.Scripts.Paths.Data.Parts;
using H.Games.BBQCoaster.Scripts.Paths.Data.Segments;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    public class PartFactory : MonoBehaviour
    {    
        [SerializeField] private SegmentFactory segmentFactory;
        [SerializeField] private ActivatorFactory activatorFactory;
        [SerializeField] private DeactivatorFactory deactivatorFactory;

        public Part CreateHorizontalLine(Vector3 start, SegmentData data)
        {
            return new Part(new [] { segmentFactory.CreateLine(start, start + Vector3.right * data.Length) }, null, null);
        }

        /// <summary>
        /// Three segments in a row (flat platform, S slope, flat platform). Each one starts at the
        /// previous segment's End rather than at a computed point, so the chain stays joined
        /// whatever the factory returns.
        /// </summary>
        public Part CreateStartingRamp(Vector3 start, RampData data)
        {
            var c = 0;
            var segments = new Segment[3];
            var segment = segmentFactory.CreateLine(start, start + Vector3.right * data.FirstPlatformLength);
            segments[c++] = segment;
            start = segment.End;
            segment = segmentFactory.CreateSSlope(start, start + Vector3.right * data.Slope.Length + Vector3.up * data.Slope.Height, data.Slope.Stiffness);
            segments[c++] = segment;
            start = segment.End;
            segment = segmentFactory.CreateLine(start, start + Vector3.right * data.SecondPlatformLength);
            segments[c] = segment;
            return new Part(segments, null, null);
        }
         
        /// <summary>
        /// Two ramps with a gap of Distance between the end of the left ramp and the start of the
        /// right ramp. Decorators are added only on the edges that face the gap.
        /// </summary>
        public Part CreateJumpingRamp(Vector3 start, JumpingRampData data)
        {
            var c = 0;
            var segments = new Segment[2];
            var segment = segmentFactory.CreateRamp(start, start + Vector3.right * data.LeftRamp.Length + Vector3.up * data.LeftRamp.Height, data.LeftRamp.Stiffness);
            segments[c++] = segment;
            segment.InitEndDecorator();
            start = segment.End + Vector3.right * data.Distance;
            segment = segmentFactory.CreateRamp(start, start + Vector3.right * data.RightRamp.Length + Vector3.up * data.RightRamp.Height, data.RightRamp.Stiffness);
            segments[c] = segment;
            segment.InitStartDecorator();
            return new Part(segments, null, null);
        }

        /// <summary>
        /// One zero-angle curve per slope, each ending where the next begins. An empty Slopes array
        /// gives a Part with no segments.
        /// </summary>
        public Part CreateHill(Vector3 start, HillData data)
        {
            var segments = new Segment[data.Slopes.Length];
            for (var i = 0; i < data.Slopes.Length; i++)
            {
                var slope = data.Slopes[i];
                var end = start + Vector3.right * slope.Length + Vector3.up * slope.Height;
                segments[i] = segmentFactory.CreateCurve(start, end, 0, 0, slope.Stiffness);
                start = end;
            }

            return new Part(segments, null, null);
        }

        /// <summary>
        /// Example with start (0,0), StartLength 2, JoinLength 3 and Radius 1: begin (2,0),
        /// joinStart (5,0), loopBegin (6,1), top joinEnd (5,2), loopEnd (4,1), joinBegin (8,0). The
        /// exit point is one JoinLength past joinStart, so the entry and exit curves meet at the
        /// circle from opposite sides.
        /// </summary>
        public Part CreateLoop(Vector3 start, LoopData data)
        {
            var begin = start + Vector3.right * data.StartLength;
            var joinStart = begin + Vector3.right * data.JoinLength;
            var joinEnd = joinStart + Vector3.up * data.Radius * 2;
            var loopBegin = joinStart + Vector3.right * data.Radius + Vector3.up * data.Radius;
            var loopEnd = joinStart + Vector3.left * data.Radius + Vector3.up * data.Radius;
            var joinBegin = begin + Vector3.right * data.JoinLength * 2;
            var end = joinBegin + Vector3.right * data.EndLength;

            var segmentOne = segmentFactory.CreateCurve(begin, loopBegin, 0, 90, data.Stiffness);
            var segmentTwo = segmentFactory.CreateCurve(joinEnd, loopBegin, 0, -90, data.Stiffness, data.ReversedMaterial);
            var segmentThree = segmentFactory.CreateCurve(loopEnd, joinEnd, 90, 0, data.Stiffness, data.ReversedMaterial);
            var segmentFour = segmentFactory.CreateCurve(loopEnd, joinBegin, -90, 0, data.Stiffness);
            var segmentFive = segmentFactory.CreateLine(start, begin);
            var segmentSix = segmentFactory.CreateLine(joinBegin, end);        
                
            // The exit curve and the line after it move one unit along Vector3.back, so the
            // crossing track sits at a different depth from the entry.
            segmentFour.transform.position += Vector3.back;
            segmentSix.transform.position += Vector3.back;
        
            var activableCollider = segmentFour.GetComponent<ActivableCollider>();
            activableCollider.Init();

            // The activator sits on the top-right curve, moved one radius inward from loopBegin,
            // and targets the collider on the exit curve.
            var activator = activatorFactory.Create(segmentTwo.transform);
            activator.transform.position = loopBegin + Vector3.left * activator.Radius;
            activator.Target = activableCollider;
        
            var deactivableCollider = segmentOne.GetComponent<DeactivableCollider>();
            deactivableCollider.Init();

            // The deactivator sits on the top-left curve, one radius below the top of the loop,
            // and targets the collider on the entry curve.
            var deactivator = deactivatorFactory.Create(segmentThree.transform);
            deactivator.transform.position = joinEnd + Vector3.down* deactivator.Radius;
            deactivator.Target = deactivableCollider;
        
            // Segments are listed in travel order, from the lead-in line through the loop to the
            // exit line.
            return new Part(new[] { segmentFive, segmentOne, segmentTwo, segmentThree, segmentFour, segmentSix }, 
                new[] { activator },
                new[] { deactivator });
        }
    }
}

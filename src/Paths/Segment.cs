/*
 * One pooled piece of track: a line renderer and a rail renderer draw the same points, and an edge
 * collider's points are also kept in edgePoints. Start, End and RealPosition all come from
 * edgePoints, so they follow Init and Translate rather than the line points. Optional decorators
 * are hidden on Init and, on request, placed at an end and turned to the line's direction there.
 * When a SpriteRenderer exists, exactly one of it and the line renderer is enabled at a time.
 */
using System.Linq;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    [RequireComponent(typeof(LineRenderer))]
    [RequireComponent(typeof(EdgeCollider2D))]
    public class Segment : MonoBehaviour
    {
        [SerializeField]
        private GameObject startDecorator;

        [SerializeField]
        private GameObject endDecorator;

        [SerializeField]
        private LineRenderer railRenderer;
 
        private LineRenderer lineRenderer;

        private EdgeCollider2D edgeCollider;

        [SerializeField]
        private Material defaultMaterial;

        private SpriteRenderer spriteRenderer;

        private Vector2[] edgePoints;

        private void Awake()
        {
            lineRenderer = GetComponent<LineRenderer>();
            edgeCollider = GetComponent<EdgeCollider2D>();
            // May be null; UseMaterial checks for that, but SetSprite needs a SpriteRenderer on
            // the object.
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public float GetStartY()
        {
            return edgePoints.First().y;
        }

        /// <summary>
        /// The Vector2 to Vector3 conversion gives z 0.
        /// </summary>
        public Vector3 Start => edgePoints.First();

        public float GetEndY()
        {
            return edgePoints.Last().y;
        }

        public Vector3 End => edgePoints.Last();

        /// <summary>
        /// Midpoint of the two ends only, not of the drawn curve.
        /// </summary>
        public Vector3 RealPosition => (Start + End)/2;

        public void Init(Vector3[] linePoints, Vector2[] edgePoints)
        {
            lineRenderer.positionCount = linePoints.Length;
            lineRenderer.SetPositions(linePoints);

            railRenderer.positionCount = linePoints.Length;
            railRenderer.SetPositions(linePoints);


            // The collider and the stored points share one array.
            edgeCollider.points = this.edgePoints = edgePoints;

            if (startDecorator != null)
            {
                startDecorator.SetActive(false);
            }

            if (endDecorator != null)
            {
                endDecorator.SetActive(false);
            }

            // Resets a reused segment to line drawing, undoing any earlier SetSprite.
            SetMaterial(defaultMaterial);
        }

        public void Translate(Vector3 translation)
        {
            // The rail is updated with the same index, relying on Init having given it the same
            // point count.
            for (int i = 0; i < lineRenderer.positionCount; i++)
            {
                lineRenderer.SetPosition(i, lineRenderer.GetPosition(i) + translation);
                railRenderer.SetPosition(i, railRenderer.GetPosition(i) + translation);
            }

            // Collider points take only the x and y of the translation and are replaced by a new
            // array.
            edgeCollider.points = edgePoints = edgePoints.Select(q => q + (Vector2)translation).ToArray();
        }

        public void InitStartDecorator()
        {
            if (startDecorator != null)
            {
                startDecorator.transform.position = this.Start;
                startDecorator.transform.rotation = Quaternion.Euler(0, 0, GetStartAngle() * Mathf.Rad2Deg);
                startDecorator.SetActive(true);
            }
        }

        private float GetStartAngle()
        {
            // The vector runs from the second point back to the first, so the start decorator
            // faces away from the segment; at least two line points are needed.
            var diff = lineRenderer.GetPosition(0) - lineRenderer.GetPosition(1);
            return Mathf.Atan2(diff.y, diff.x);
        }

        public void InitEndDecorator()
        {
            if (endDecorator != null)
            {
                endDecorator.transform.position = End;
                endDecorator.transform.rotation = Quaternion.Euler(0, 0, GetEndAngle() * Mathf.Rad2Deg);
                endDecorator.SetActive(true);
            }
        }

        private float GetEndAngle()
        {
            // Last point minus the one before it, so the end decorator faces along the line's
            // direction at its end.
            var diff = lineRenderer.GetPosition(lineRenderer.positionCount - 1) -
                       lineRenderer.GetPosition(lineRenderer.positionCount - 2);
            return Mathf.Atan2(diff.y, diff.x);
        }

        public void SetMaterial(Material material)
        {
            UseMaterial(true);
            lineRenderer.material = material;
        }

        private void UseMaterial(bool useMaterial)
        {
            lineRenderer.enabled = useMaterial;
            if (spriteRenderer != null)
            {
                spriteRenderer.enabled = !useMaterial;
            }
        }

        public void SetSprite(Sprite sprite)
        {
            UseSpriteRenderer();
            spriteRenderer.sprite = sprite;
        }

        private void UseSpriteRenderer()
        {
            UseMaterial(false);
        }
    }
}

/*
 * A 2D raycaster for the UI event system. It casts the pointer ray against 2D colliders and
 * appends one RaycastResult per hit, taking sorting layer and order from a SpriteRenderer on the
 * hit object when one exists. With maxRayIntersections at 0, it asks Physics2D for every hit and
 * gets a fresh array on each call. With a positive limit, it reuses a buffer of that size, rebuilt
 * only when the limit changes.
 */
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [AddComponentMenu("Event/Physics NonAlloc 2D Raycaster")]
    [RequireComponent(typeof(Camera))]
    public class Physics2DRaycasterNonAlloc : PhysicsRaycaster
    {
        /// <summary>
        /// 0 means no cap, with a new array on each cast; a positive value caps how many hits are
        /// reported per cast.
        /// </summary>
        [SerializeField]
        protected int m_MaxRayIntersections;
        /// <summary>
        /// The size the buffer was last built for, compared on each cast to detect a change in the
        /// limit; it starts at 0, so the first positive limit allocates.
        /// </summary>
        protected int m_LastMaxRayIntersections;
        private RaycastHit2D[] m_Hits;

        protected Physics2DRaycasterNonAlloc()
        {
        }

        public int maxRayIntersections
        {
            get
            {
                return m_MaxRayIntersections;
            }
            set
            {
                m_MaxRayIntersections = value;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Without an event camera, no ray can be built and nothing is appended.
            if (eventCamera == null)
                return;

            Ray ray;
            float distanceToClipPlane;
            // Fills in the pointer ray and the distance limit used by both cast paths below.
            ComputeRayAndDistance(eventData, out ray, out distanceToClipPlane);

            int hitCount = 0;
            if (maxRayIntersections == 0)
            {
                m_Hits = Physics2D.GetRayIntersectionAll(ray, distanceToClipPlane, finalEventMask);
                hitCount = m_Hits.Length;
            }
            else
            {
                if (m_LastMaxRayIntersections != m_MaxRayIntersections)
                {
                    // For example, a limit change from 4 to 8 builds a new 8-slot array, and later
                    // casts with 8 reuse it.
                    m_Hits = new RaycastHit2D[maxRayIntersections];
                    m_LastMaxRayIntersections = m_MaxRayIntersections;
                }

                // Returns how many hits were written, never more than the buffer length; hits
                // beyond that are dropped.
                hitCount = Physics2D.GetRayIntersectionNonAlloc(ray, m_Hits, distanceToClipPlane, finalEventMask);
            }

            if (hitCount != 0)
            {
                for (int b = 0, bmax = hitCount; b < bmax; ++b)
                {
                    // Without a SpriteRenderer on the hit object, its sorting layer and order are
                    // reported as 0.
                    var sr = m_Hits[b].collider.gameObject.GetComponent<SpriteRenderer>();
                    // index is the list count before adding, so it matches the position the result
                    // takes in the list. distance is measured from the camera position to the hit
                    // point.
                    var result = new RaycastResult
                    {
                        gameObject = m_Hits[b].collider.gameObject,
                        module = this,
                        distance = Vector3.Distance(eventCamera.transform.position, m_Hits[b].point),
                        index = resultAppendList.Count,
                        worldPosition = m_Hits[b].point,
                        worldNormal = m_Hits[b].normal,
                        screenPosition = eventData.position,
                        sortingLayer = sr != null ? sr.sortingLayerID : 0,
                        sortingOrder = sr != null ? sr.sortingOrder : 0,
                    };
                    resultAppendList.Add(result);
                }
            }
        }
    }
}

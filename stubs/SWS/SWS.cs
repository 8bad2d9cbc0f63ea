// Stand-in for the Simple Waypoint System package (SWS): a path's waypoints are its child
// transforms; splineMove follows them in straight segments at its speed, invoking events[i] as
// waypoint i is reached, and stops at the last one.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public int GetWaypointCount()
        {
            return transform.childCount;
        }

        internal Vector3[] GetPathPoints()
        {
            var points = new Vector3[transform.childCount];
            for (int i = 0; i < points.Length; i++)
                points[i] = transform.GetChild(i).position;
            return points;
        }
    }

    public class BezierPathManager : PathManager
    {
        /// <summary>Straight segments between the waypoints are enough here: nothing to calculate.</summary>
        public void CalculatePath()
        {
        }
    }

    public class splineMove : MonoBehaviour
    {
        public float speed = 5f;
        public PathManager pathContainer;
        public List<UnityEvent> events = new List<UnityEvent>();

        private Vector3[] points = new Vector3[0];
        private int next;
        private bool moving;

        public void SetPath(PathManager path)
        {
            pathContainer = path;
            points = path.GetPathPoints();
            while (events.Count < points.Length)
                events.Add(new UnityEvent());
            next = 0;
            moving = points.Length > 0;
            if (moving)
                transform.position = points[0];
        }

        public void Stop()
        {
            moving = false;
        }

        public void ChangeSpeed(float value)
        {
            speed = value;
        }

        private void Update()
        {
            if (!moving)
                return;
            transform.position = Vector3.MoveTowards(transform.position, points[next], speed * Time.deltaTime);
            if (transform.position != points[next])
                return;
            int reached = next++;
            moving = next < points.Length;
            events[reached].Invoke();
        }
    }
}

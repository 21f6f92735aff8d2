// Stand-in for the Unity packages that the scripts use: UI, UIElements, Input System, AI Navigation
// and TextMesh Pro. Not the packages; only the members the scripts call, plus the host's presses.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.UIElements
{
    public class StyleSheet : ScriptableObject
    {
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>A disabled action reads as not pressed.</summary>
    public class InputAction
    {
        private bool enabled, held;
        private int pressedFrame = -1;

        public InputAction(string name = null)
        {
            this.name = name;
        }

        public string name { get; }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        public bool IsPressed() => enabled && held;
        public bool WasPressedThisFrame() => enabled && pressedFrame == Time.frameCount;

        /// <summary>Host side: held from the next frame on, pressed in that frame.</summary>
        public void Press()
        {
            held = true;
            pressedFrame = Time.frameCount + 1;
        }

        /// <summary>Host side.</summary>
        public void Release() => held = false;
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action };
    }

    public class Keyboard
    {
        /// <summary>
        /// This is always an instance here, unlike the Input System, where it is null when no
        /// keyboard is present.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();

        public KeyControl rKey { get; } = new KeyControl();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class KeyControl
    {
        private int pressedFrame = -1;

        public bool wasPressedThisFrame => pressedFrame == Time.frameCount;

        /// <summary>Host side: pressed in the next frame.</summary>
        public void Press() => pressedFrame = Time.frameCount + 1;
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    /// <summary>Plain: the top faces of the boxes that the last bakes collected.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        internal static readonly List<(Vector3 min, Vector3 max)> faces = new List<(Vector3, Vector3)>();

        public static void RemoveAllNavMeshData() => faces.Clear();

        /// <summary>The nearest point of the NavMesh within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // The areaMask argument is ignored here, unlike Unity, which samples only the areas in
            // the mask.
            hit = default;
            float best = float.PositiveInfinity;
            foreach (var (min, max) in faces)
            {
                Vector3 point = new Vector3(Math.Clamp(sourcePosition.x, min.x, max.x), min.y, Math.Clamp(sourcePosition.z, min.z, max.z));
                float distance = Vector3.Distance(point, sourcePosition);
                if (distance <= maxDistance && distance < best)
                {
                    best = distance;
                    hit = new NavMeshHit { position = point };
                }
            }

            return best <= maxDistance;
        }
    }

    /// <summary>Walks straight toward its destination at its speed; off the NavMesh it does nothing.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        private Vector3? destination;

        public Vector3 velocity { get; private set; }
        public bool isOnNavMesh => NavMesh.SamplePosition(transform.position, out _, 0.5f, NavMesh.AllAreas);

        public bool SetDestination(Vector3 target)
        {
            destination = isOnNavMesh ? target : null;
            return destination.HasValue;
        }

        public void ResetPath() => destination = null;

        private void Update()
        {
            velocity = Vector3.zero;
            if (!destination.HasValue || isStopped || Time.deltaTime <= 0f || !isOnNavMesh)
            {
                return;
            }

            // The agent heads straight at its destination and snaps each step to the nearest baked
            // face, unlike Unity's agent, which follows a computed path with acceleration and
            // turning. Velocity here is only this frame's move divided by deltaTime.
            Vector3 toTarget = destination.Value - transform.position;
            toTarget.y = 0f;
            float step = Math.Min(speed * Time.deltaTime, toTarget.magnitude - stoppingDistance);
            if (step <= 0f || !NavMesh.SamplePosition(transform.position + toTarget.normalized * step, out NavMeshHit hit, 1f, NavMesh.AllAreas))
            {
                return;
            }

            velocity = (hit.position - transform.position) / Time.deltaTime;
            transform.position = hit.position;
        }
    }
}

namespace Unity.AI.Navigation
{
    public enum CollectObjects
    {
        All,
        Volume,
        Children
    }

    /// <summary>Bakes the top faces of the active non-trigger boxes: all of the scene's, or its children's.</summary>
    public class NavMeshSurface : MonoBehaviour
    {
        public CollectObjects collectObjects = CollectObjects.Children;

        public void BuildNavMesh()
        {
            // Volume is handled like Children here, unlike the package, where it collects only the
            // objects inside the surface's volume.
            IEnumerable<GameObject> source = collectObjects == CollectObjects.All
                ? FindObjectsByType<GameObject>()
                : gameObject.GetComponentsInChildren<Transform>().Select(t => t.gameObject);
            foreach (BoxCollider box in source.SelectMany(g => g.components.OfType<BoxCollider>()).Where(b => !b.isTrigger))
            {
                Vector3 min = box.Min, max = box.Max;
                NavMesh.faces.Add((new Vector3(min.x, max.y, min.z), max));
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Behaviour
    {
        public int value;
    }
}

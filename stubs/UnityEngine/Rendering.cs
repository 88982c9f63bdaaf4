// Stand-in for the engine (Unity): camera, sprites, lines and 2D lights as plain holders of what the
// scripts set and read; nothing is drawn. Written from what the scripts call, not from the engine's source.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float size = 5f;
        [SerializeField] private Color background = Color.black;

        /// <summary>
        /// The first enabled camera on an object tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public float orthographicSize
        {
            get => size;
            set => size = value;
        }

        public Color backgroundColor
        {
            get => background;
            set => background = value;
        }

        /// <summary>
        /// Orthographic: the screen's height spans twice orthographicSize; z is the distance in front.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            float unitsPerPixel = 2f * size / Screen.height;
            return new Vector3(
                p.x + (screen.x - Screen.width / 2f) * unitsPerPixel,
                p.y + (screen.y - Screen.height / 2f) * unitsPerPixel,
                p.z + screen.z);
        }

        /// <summary>
        /// The inverse of ScreenToWorldPoint, for the host to aim the mouse at a world point.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            float pixelsPerUnit = Screen.height / (2f * size);
            return new Vector3(
                Screen.width / 2f + (world.x - p.x) * pixelsPerUnit,
                Screen.height / 2f + (world.y - p.y) * pixelsPerUnit,
                world.z - p.z);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        [SerializeField] private Sprite spriteValue;
        [SerializeField] private Color colorValue = Color.white;

        public Sprite sprite
        {
            get => spriteValue;
            set => spriteValue = value;
        }

        public Color color
        {
            get => colorValue;
            set => colorValue = value;
        }
    }

    public class LineRenderer : Component
    {
        [SerializeField] private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        [SerializeField] private float outerRadius = 1f;

        public float pointLightOuterRadius
        {
            get => outerRadius;
            set => outerRadius = value;
        }
    }
}

/*
 * Holds a preset's numeric id, its display label and the camera it belongs to, all fixed at
 * construction because the setters are private.
 */
using System.Collections.Generic;

namespace TordeNia.Models
{
    /// <summary>
    /// Model class for storing data about selected presets.
    /// </summary>
    public class Preset
    {
        public Preset(int id, string label, CameraModel camera)
        {
            Id = id;
            Label = label;
            Camera = camera;
        }

        public int Id { get; private set; }

        public string Label { get; private set; }

        public CameraModel Camera { get; private set; }

        public static List<Preset> Enumerate(CameraModel camera)
        {
            return null;
        }
    }
}

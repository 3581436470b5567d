/*
 * Describes one placeable part as an editor-created asset: its prefab, colour defaults, placement
 * flags, and the volume, connector and run data used elsewhere. Size and Bounds give the unrotated
 * shape, while GetSize and GetBounds take a rotation and read the matching grid from VolumeData.
 * Bounds always start at the origin, so a caller places them by offsetting with a grid position.
 */
using AltaVex.Color;
using AltaVex.Connectors;
using AltaVex.CounterConnectors;
using AltaVex.Space;
using UnityEngine;

namespace AltaVex.Parts
{

    [CreateAssetMenu(fileName = "new Part", menuName = "My Assets/Part")]
    public class PartSO : ScriptableObject
    {
        [SerializeField] private string partID;
        [SerializeField] private GameObject prefab;
        [SerializeField] private ColorSO defaultColor;
        [SerializeField] private ColorPaletteSO colorPalette;
        [SerializeField] private bool isFloorPart;
        [SerializeField] private bool isRunPart;
        /// <summary>
        /// RunInterval reads this flag to decide whether a run endpoint closes the run.
        /// </summary>
        [SerializeField] private bool isEndPart;
        [SerializeField] private VolumeData volumeData;
        [SerializeField] private ConnectorsData connectorsData;
        [SerializeField] private CounterConnectorPartTransformsData counterConnectorPartTransformsData;
        [SerializeField] private RunConnectionData runConnectionData;

        public string PartID
        {
            get
            {
                return partID;
            }
        }

        public GameObject Prefab
        {
            get
            {
                return prefab;
            }
        }

        public bool IsFloorPart => isFloorPart;

        public bool IsEndPart => isEndPart;

        public bool IsRunPart => isRunPart;

        /// <summary>
        /// Exposes the serialised symmetry field declared at the end of the class.
        /// </summary>
        public RotationalSymmetry Symmetry
        {
            get
            {
                return symmetry;
            }
            private set
            {
                symmetry = value;
            }
        }

        public ColorSO DefaultColor
        {
            get
            {
                return defaultColor;
            }
        }

        public ColorPaletteSO ColorPalette
        {
            get
            {
                return colorPalette;
            }
        }

        public VolumeData VolumeData
        {
            get
            {
                return volumeData;
            }
        }

        public ConnectorsData ConnectorsData
        {
            get
            {
                return connectorsData;
            }
        }

        public CounterConnectorPartTransformsData CounterConnectorPartTransformsData
        {
            get
            {
                return counterConnectorPartTransformsData;
            }
        }

        public RunConnectionData RunConnectionData
        {
            get
            {
                return runConnectionData;
            }
        }

        public Vector3Int Size
        {
            get
            {
                return volumeData.GetSize(Rotation.R0);
            }
        }

        public BoundsInt Bounds
        {
            get
            {
                return GetBounds(Rotation.R0);
            }
        }

        public Vector3Int GetSize(Rotation rotation)
        {
            return volumeData.GetSize(rotation);
        }

        /// <summary>
        /// Example: a rotation whose size is (2,1,3) gives a box at (0,0,0) spanning 2 by 1 by 3;
        /// SpacePositioningManager.CanPlace builds the same box at the target position instead.
        /// </summary>
        public BoundsInt GetBounds(Rotation rotation)
        {
            return new BoundsInt(Vector3Int.zero, volumeData.GetSize(rotation));
        }

        /// <summary>
        /// Declared after the properties but serialised like the other fields; a newly created
        /// asset gets C1.
        /// </summary>
        [SerializeField] private RotationalSymmetry symmetry = RotationalSymmetry.C1;
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LorroVel.nStations.Units
{
    /// <summary>
    /// This allows for a dictionary of colony resources to be defined as the keys (BaseUnit.ColonyResources) and the values as Integers.
    /// The constructor (ResourceUnit()) adds all the resources found in BaseUnit.ColonyResources as keys to the dictionary
    /// with the values as 0.
    /// </summary>
    [Serializable]
    public class ResourceUnit : Dictionary<BaseUnit.ColonyResources, int>
    {
        /// <summary>
        /// The max amount of mines architected and allowed.
        /// </summary>
        public const int MAX_MINES = 1000;

        /// <summary>
        /// The amount of resources available to use (i.e. when a user wants to build a new unit).
        /// </summary>
        static ResourceUnit available = null;

        /// <summary>
        /// The amount of resources available at the start of the game (used if a new colony needs to be populated automatically).
        /// </summary>
        static ResourceUnit startPoint = null;

        /// <summary>
        /// Instantiates ResourceUnit() and adds key/value pairs for all resources (i.e. Gold, Silicon, Iron, Rock) with a value of 0.
        /// </summary>
        public ResourceUnit()
        {
            // Every resource starts at 0, so indexing any enum value never throws.
            foreach (BaseUnit.ColonyResources prop in Enum.GetValues(typeof(BaseUnit.ColonyResources)))
            {
                if (!ContainsKey(prop))
                {
                    Add(prop, 0);
                }
            }
        }

        /// <summary>
        /// Required by the serializable Dictionary base to restore contents from serialized data.
        /// </summary>
        protected ResourceUnit(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Instantiates ResourceUnit() which adds all the resource from BaseUnit.ColonyResources as a key with the value of 0.
        /// Then sets the dictionary key = resource (i.e. Gold) and value = value (i.e. 100).
        /// </summary>
        /// <param name="resource">The resource to set a value for</param>
        /// <param name="value">The value of the resource</param>
        public ResourceUnit(BaseUnit.ColonyResources resource, int value) : this()
        {
            this[resource] = value;
        }

        /// <summary>
        /// Instantiates ResourceUnit() which adds all the resource from BaseUnit.ColonyResources as a key with the value of 0.
        /// Then sets the dictionary key = resources[x] (i.e. Gold) and value = values[x] (i.e. 100).
        /// </summary>
        /// <param name="resources">The set of resources to set a value for</param>
        /// <param name="values">The values for each resource</param>
        public ResourceUnit(BaseUnit.ColonyResources[] resources, int[] values) : this()
        {
            // values must be at least as long as resources, or indexing throws.
            for (var i = 0; i < resources.Length; i++)
            {
                this[resources[i]] = values[i];
            }
        }

        /// <summary>
        /// Resets all values of each resource to 0.
        /// </summary>
        public void Reset()
        {
            foreach (BaseUnit.ColonyResources prop in Enum.GetValues(typeof(BaseUnit.ColonyResources)))
            {
                this[prop] = 0;
            }
        }

        /// <summary>
        /// Deep copy a resource to another resource.
        /// </summary>
        public void Copy(ResourceUnit copyFrom)
        {
            // copyFrom must contain every resource key. Both sides are int maps, so only values
            // are copied.
            foreach (BaseUnit.ColonyResources prop in Enum.GetValues(typeof(BaseUnit.ColonyResources)))
            {
                this[prop] = copyFrom[prop];
            }
        }

        /// <summary>
        /// Retrieves the available resources of a specific planet.
        /// </summary>
        public static ResourceUnit Available
        {
            get
            {
                // Created lazily on first access and shared from then on; changes to it persist
                // for later callers.
                if (available == null)
                {
                    available = _createDefault();
                }

                return available;
            }
        }

        /// <summary>
        /// ResourceUnit._createDefault()
        /// Private method used to sets all the planet resources using a set of default values.
        /// </summary>
        /// <returns>A resource unit of a planet with default values.</returns>
        static ResourceUnit _createDefault()
        {
            // Resources left out of this list keep the 0 set by the parameterless constructor.
            return new ResourceUnit()
            {
                [BaseUnit.ColonyResources.Water] = 1000000000,
                [BaseUnit.ColonyResources.Rock] = 10000000,
                [BaseUnit.ColonyResources.Soil] = 1000000,
                [BaseUnit.ColonyResources.Iron] = 5000000,
                [BaseUnit.ColonyResources.Gold] = 50000,
                [BaseUnit.ColonyResources.Uranium] = 100000,
                [BaseUnit.ColonyResources.Silicon] = 10000,
            };
        }

        /// <summary>
        /// Retrieves the start point (the amount of resources at the start of the game) for a planet.
        /// </summary>
        public static ResourceUnit StartPoint
        {
            get
            {
                // Built separately from Available, so spending from Available leaves the start
                // point untouched.
                if (startPoint == null)
                {
                    startPoint = _createDefault();
                }

                return startPoint;
            }
        }
    }
}

/*
 * Settings for a map's cloud layer: the range for the number of cloud groups, the range for clouds
 * per group, and the allowed cloud types. The parameterless constructor keeps the defaults, and
 * the other constructor replaces them all; CloudsManager.Initialize reads these values.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class CloudsData
    {
        private int _objectsMinCount = 1;
        private int _objectsMaxCount = 5;

        private int _groupsMinCount = 4;
        private int _groupsMaxCount = 5;

        private List<CloudType> _cloudTypes = new List<CloudType>() {CloudType.CloudA, CloudType.CloudB};

        public CloudsData()
        {
        }

        public CloudsData(int newGroupsMinCount, int newGroupsMaxCount, int newObjectsMinCount, int newObjectsMaxCount ,
            List<CloudType> newCloudTypes)
        {
            _groupsMinCount = newGroupsMinCount;
            _groupsMaxCount = newGroupsMaxCount;
            _objectsMinCount = newObjectsMinCount;
            _objectsMaxCount = newObjectsMaxCount;

            // The given items are copied into this object's own list, so later changes to the
            // caller's list do not affect it; a null list makes AddRange throw.
            _cloudTypes.Clear();
            _cloudTypes.AddRange(newCloudTypes);

        }

        public int ObjectsMinCount => _objectsMinCount;

        public int ObjectsMaxCount => _objectsMaxCount;

        public int GroupsMinCount => _groupsMinCount;

        public int GroupsMaxCount => _groupsMaxCount;

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers can change it.
        /// </summary>
        public List<CloudType> CloudTypes => _cloudTypes;
    }
}

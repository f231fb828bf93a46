/*
 * Creates a copy of the prefab at the spawn zone's x and y, with z set to 0 and no rotation;
 * nothing happens while no zone is set.
 */
using UnityEngine;

namespace PopUPText
{
    public class PopupSpawner : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_SpawnZone;
        private float xPos, yPos;
        [SerializeField]
        private GameObject prefab;

        public void Spawn()
        {
            if(m_SpawnZone != null)
            {
                xPos = m_SpawnZone.transform.position.x;
                yPos = m_SpawnZone.transform.position.y;

                Instantiate(prefab, new Vector3(xPos, yPos, 0), Quaternion.identity);
            }
        }
    }
}

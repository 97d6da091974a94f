using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class RealEstateDatabase : ScriptableObject
    {
        public List<RealEstateDevelopers> RealEstateDeveloperses;

        /// <summary>
        /// The estate with this id of any developer, or null.
        /// </summary>
        public RealEstate FindRealEstate(int? id)
        {
            foreach (var developers in RealEstateDeveloperses)
            {
                var estate = developers.RealEstates.Find(e => e.InstanceID == id);
                if (estate != null)
                {
                    return estate;
                }
            }
            return null;
        }
    }

    public class RealEstateDevelopers
    {
        public string Name;
        public List<RealEstate> RealEstates;

        public Sprite Icon => Resources.Load<Sprite>("UI/Developers/" + Name);
    }

    public class RealEstate
    {
        public int InstanceID;
        public string Name;
        public int Bedrooms;
        public int LivingRooms;
        public int Bathrooms;
        public int PriceMin;
        public int PriceMax;

        /// <summary>
        /// Bedrooms, living rooms, bathrooms.
        /// </summary>
        public Vector3Int BrLrBa => new Vector3Int(Bedrooms, LivingRooms, Bathrooms);
        /// <summary>
        /// x is the list price; the market shows a price in [x, y).
        /// </summary>
        public Vector2Int PriceRange => new Vector2Int(PriceMin, PriceMax);
        public Sprite RealEstateSprite => Resources.Load<Sprite>("UI/RealEstate/" + Name);
    }
}

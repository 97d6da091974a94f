using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class CarDatabase : ScriptableObject
    {
        public List<Brand> Brands;

        /// <summary>
        /// The car with this id in any brand, or null.
        /// </summary>
        public Car FindCar(int? id)
        {
            foreach (var brand in Brands)
            {
                var car = brand.Cars.Find(c => c.InstanceID == id);
                if (car != null)
                {
                    return car;
                }
            }
            return null;
        }
    }

    public class Brand
    {
        public string Name;
        public List<Car> Cars;
    }

    public class Car
    {
        public int InstanceID;
        public string Name;
        public string Model;
        public int Price;
        public int MonthExpense;
        /// <summary>
        /// Red, green and blue in 0..1.
        /// </summary>
        public float[] Rgb;

        public Color Color => new Color(Rgb[0], Rgb[1], Rgb[2]);
    }
}

/*
 * String-only holders that name a sickness, an addiction, a car with its brand, a property with
 * its developer, or a job with its company. Addiction also loads its icon from Resources by Name
 * on each read.
 */
using UnityEngine;

namespace MyLife
{
    public class SickPara
    {
        public string Sick { get; set; }
    }

    public class AddictionPara
    {
        public string Addiction { get; set; }
    }

    public class CarPara
    {
        public string Brand { get; set; }
        public string Car { get; set; }
    }

    public class RealEstatePara
    {
        public string Developers { get; set; }
        public string RealEstate { get; set; }
    }

    public class JobPara
    {
        public string Company { get; set; }
        public string Job { get; set; }
    }

    public class Addiction
    {
        public string Name { get; set; }
        public Sprite Icon => Resources.Load<Sprite>("UI/Addiction/" + Name);
    }
}

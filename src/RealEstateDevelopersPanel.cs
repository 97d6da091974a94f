/*
 * Builds the developer list once in Start, creating one button for each entry in
 * RealEstateDatabase's developer list and showing its name and icon. Clicking a button passes that
 * developer to the linked market panel. The market panel rebuilds its listing through Refesh
 * before ShowPanel displays it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    public class RealEstateDevelopersPanel : Panel
    {
        public ScrollRect RealEstateDevelopersPanelScrollRect;
        public GameObject DeveloperPrefab;
        public RealEstateMarketPanel RealEstateMarketPanel;

        void Start()
        {
            RealEstateDatabase database = Singleton<Database>.Instance.GetDatabase<RealEstateDatabase>();

            foreach (RealEstateDevelopers developers in database.RealEstateDeveloperses)
            {
                GameObject go = Instantiate(DeveloperPrefab, RealEstateDevelopersPanelScrollRect.content);
                go.SetActive(true);
                go.transform.Find("Text").GetComponent<Text>().text = developers.Name;
                go.transform.Find("Icon").GetComponent<Image>().sprite = developers.Icon;
                go.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ShowRealEstate(developers);
                });
            }
        }
        
        public void ShowRealEstate(RealEstateDevelopers developers)
        {
            // Refesh must come first so the panel opens already filled with this developer's
            // properties.
            RealEstateMarketPanel.Refesh(developers);
            RealEstateMarketPanel.ShowPanel();
        }
    }
}

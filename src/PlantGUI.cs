/*
 * Seed selection panel. On show it localises labels and reads the inventory count of ten seed
 * items. A slot is visible, with its count, only when that item is held. The background is then
 * resized to the number of visible slots. Choosing a slot passes the harvest to the main menu,
 * shows harvest nodes and hides the panel. If no seeds are held, a dialog message appears and the
 * panel closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlantGUI : Gui 
{
	public MainGUI Main_GUI;//menú
	public Text[] plant_names;
    public Text[] plant_cnt;
    public GameObject[] plant_slots;
    public Text title;
    public RectTransform background;

    public void show()
    {
        // The base panel is shown first; the content below is then filled in or the panel is
        // closed again.
        base.show();
        
        LocalizateTexts();
        // Counts the visible slots; both the background size and the empty-inventory check depend
        // on it.
        int num_vegetable_seeds = 0;

        // Every block below follows the same pattern: a count of zero hides the slot, any other
        // count shows the slot, writes the count and raises the tally. Slot and count arrays must
        // have at least ten entries in this order.
        uint carrot = ItemsActivity.getInstance().getInventoryNumObject("CARROT");
        if(carrot == 0)
            plant_slots[0].SetActive(false);
        else
        {
            plant_slots[0].SetActive(true);
            plant_cnt[0].text = carrot.ToString();
            num_vegetable_seeds++;
        }

        uint radish = ItemsActivity.getInstance().getInventoryNumObject("RADISH");
        if(radish == 0)
            plant_slots[1].SetActive(false);
        else
        {
            plant_slots[1].SetActive(true);
            plant_cnt[1].text = radish.ToString();
            num_vegetable_seeds++;
        }

        uint brocolli = ItemsActivity.getInstance().getInventoryNumObject("BROCOLLI");
        if(brocolli == 0)
            plant_slots[2].SetActive(false);
        else
        {
            plant_slots[2].SetActive(true);
            plant_cnt[2].text = brocolli.ToString();
            num_vegetable_seeds++;
        }

        uint egg = ItemsActivity.getInstance().getInventoryNumObject("EGG");
        if(egg == 0)
            plant_slots[3].SetActive(false);
        else
        {
            plant_slots[3].SetActive(true);
            plant_cnt[3].text = egg.ToString();
            num_vegetable_seeds++;
        }

        uint tomato = ItemsActivity.getInstance().getInventoryNumObject("TOMATO");
        if(tomato == 0)
            plant_slots[4].SetActive(false);
        else
        {
            plant_slots[4].SetActive(true);
            plant_cnt[4].text = tomato.ToString();
            num_vegetable_seeds++;
        }

        uint green_pepper = ItemsActivity.getInstance().getInventoryNumObject("GREEN_PEPPER");
        if(green_pepper == 0)
            plant_slots[5].SetActive(false);
        else
        {
            plant_slots[5].SetActive(true);
            plant_cnt[5].text = green_pepper.ToString();
            num_vegetable_seeds++;
        }

        uint grape = ItemsActivity.getInstance().getInventoryNumObject("GRAPE");
        if(grape == 0)
            plant_slots[6].SetActive(false);
        else
        {
            plant_slots[6].SetActive(true);
            plant_cnt[6].text = grape.ToString();
            num_vegetable_seeds++;
        }

        uint pineapple = ItemsActivity.getInstance().getInventoryNumObject("PINEAPPLE");
        if(pineapple == 0)
            plant_slots[7].SetActive(false);
        else
        {
            plant_slots[7].SetActive(true);
            plant_cnt[7].text = pineapple.ToString();
            num_vegetable_seeds++;
        }

        // The same pattern applies to slot 8.
        uint strawberry = ItemsActivity.getInstance().getInventoryNumObject("STRAWBERRY");

        if(strawberry == 0)
            plant_slots[8].SetActive(false);
        else
        {
            plant_slots[8].SetActive(true);
            plant_cnt[8].text = strawberry.ToString();
            num_vegetable_seeds++;
        }

        uint wheat = ItemsActivity.getInstance().getInventoryNumObject("WHEAT");
        if(wheat == 0)
            plant_slots[9].SetActive(false);
        else
        {
            plant_slots[9].SetActive(true);
            plant_cnt[9].text = wheat.ToString();
            num_vegetable_seeds++;
        }

        
        // Five or fewer visible slots fit one shorter row, and each slot missing below five
        // removes 90 units of width. For example, 3 seeds give 650-2*90=470 by 260, and 0 seeds
        // give 200 by 260. Six or more slots keep 650 by 380.
        int bgSizeX = 650, bgSizeY = 380;

        if(num_vegetable_seeds <= 5)
        {
           bgSizeY = 260;
           bgSizeX -= (5-num_vegetable_seeds)*90; 
       }
       
       background.sizeDelta = new Vector2(bgSizeX,bgSizeY);


        // Runs after sizing, so an empty panel is resized and then hidden at once, and the
        // localised message is shown instead.
        if(num_vegetable_seeds == 0)
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("no_seeds","Mun_dialog"),6,0);
            hide();
        }
    }

    public void hide()
    {
        base.hide();
    }

    /// <summary>
    /// Starts hidden, so the panel appears only through show.
    /// </summary>
    void Awake()
    {
        hide();
    }

    void Start()
    {

    }

    public void selectVegetable(int id_harvest)
    {   

        // The integer from the slot button is cast straight to Params.Harvest without a check, so
        // each button must pass a valid harvest value.
        Main_GUI.selectHarvest((Params.Harvest)id_harvest);
        Main_GUI.scenario_manager.showHarvestNodes();
        hide();
    }

    public void LocalizateTexts()
    { 
        // Name indices follow the same slot order used in show; the title is upper-cased.
        title.text = Language.Get("seeds","Items").ToUpper();
        plant_names[0].text = Language.Get("carrot","Items");
        plant_names[1].text = Language.Get("radish","Items");
        plant_names[2].text = Language.Get("brocolli","Items");
        plant_names[3].text = Language.Get("egg","Items");
        plant_names[4].text = Language.Get("tomato","Items");
        plant_names[5].text = Language.Get("green_pepper","Items");
        plant_names[6].text = Language.Get("grape","Items");
        plant_names[7].text = Language.Get("pineapple","Items");
        plant_names[8].text = Language.Get("strawberry","Items");
        plant_names[9].text = Language.Get("wheat","Items");
        
    }

}

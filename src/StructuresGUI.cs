/*
 * Structure building panel. On show it handles the tutorial arrow, localises labels and shows wood
 * and stone totals. For each of eight structures with an enabled craft recipe, it shows that
 * structure's button with the cost of one or two materials. It marks costs that the inventory
 * can't cover in red and disables the button. The background is then resized to the number of
 * visible buttons. Selecting a structure passes it to the main menu, switches the scenario manager
 * into placement mode for it and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class StructuresGUI : Gui 
{
	public MainGUI Main_GUI;//menú
	public ScenarioManager scenario_manager;

	public Text[] structures_names;
    public Text title;
    public Text wood_cnt;
    public Text stone_cnt;
    public Text[] materials1;
	public Text[] materials2;
    public Button[] struct_buttons;
    public RectTransform background;
    public GameObject tuto_arrow;
    private Color32 enabled_color = new Color32(255,255,255,255);
    private Color32 disabled_color = new Color32(255,100,100,255);
    

    public void show()
    {
        base.show();

        // If the stored stairs tutorial flag is "1", the local arrow is hidden; otherwise the main
        // menu's tutorial arrow is hidden instead.
        if(AppPlayerPrefs.getValue("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
            tuto_arrow.SetActive(false);
        else{
            Main_GUI.hideTutoArrow();
        }

        LocalizateTexts();

        wood_cnt.text = ItemsActivity.getInstance().getInventoryNumObject("WOOD").ToString();
        stone_cnt.text =ItemsActivity.getInstance().getInventoryNumObject("STONE").ToString();

        int num_struct_options = 0;

		// The index i is at once the Params.Structure value, the array slot for buttons and texts,
		// and the builds list entry. Those orders must agree, and each array needs at least eight
		// entries.
		for(int i = 0;i < 8; i++)
        {   
            // The recipe is looked up by the name of the enum member.
            if(MainActivity.getInstance().checkCraftRecipe(((Params.Structure)i).ToString()))
            {   
                struct_buttons[i].gameObject.SetActive(true);
                num_struct_options++;
                Build build = MainActivity.getInstance().builds_manager.builds[i];
                materials1[i].text = build.materials[0].number.ToString();
                materials1[i].transform.parent.GetComponent<Image>().sprite = MainActivity.getInstance().Main_GUI.getItemIcon(build.materials[0].key);
                // Reset on every show, so a button disabled earlier becomes usable again once the
                // materials suffice.
                struct_buttons[i].interactable = true;
                // For example, a cost of 5 with 3 held turns the text red and disables the button;
                // an equal amount counts as enough.
                if(build.materials[0].number > ItemsActivity.getInstance().getInventoryNumObject(build.materials[0].key))
                {
                    materials1[i].color = disabled_color;
                    struct_buttons[i].interactable = false;
                }
                else 
                    materials1[i].color = enabled_color;

                // The first material is always read; the second is optional, and its icon frame is
                // hidden for builds that need only one material.
                if(build.materials.Count > 1)
                {   
                    materials2[i].text = build.materials[1].number.ToString();
                    materials2[i].transform.parent.GetComponent<Image>().sprite = MainActivity.getInstance().Main_GUI.getItemIcon(build.materials[1].key);
                    materials2[i].transform.parent.gameObject.SetActive(true);
                        
                    if(build.materials[1].number > ItemsActivity.getInstance().getInventoryNumObject(build.materials[1].key))
                    {
                        materials2[i].color = disabled_color;
                        struct_buttons[i].interactable = false;
                    }
                    else 
                        materials2[i].color = enabled_color;
                }
                else materials2[i].transform.parent.gameObject.SetActive(false);
            }
            else
                struct_buttons[i].gameObject.SetActive(false);
        }

        // Four or fewer buttons fit one shorter row, and each missing button removes 120 units of
        // width. For example, 2 buttons give 650-2*120=410 by 270; five or more keep 650 by 445.
        int bgSizeX = 650;
        int bgSizeY = 445;

        if(num_struct_options <= 4)
        {
            bgSizeY = 270;
            bgSizeX -= (4-num_struct_options)*120;
        }
        
        background.sizeDelta = new Vector2(bgSizeX,bgSizeY);

        
    }

    public void hide()
    {
        base.hide();
    }

    void Awake()
    {
        // Starts hidden, so the panel appears only through show.
        hide();
    }

    void Start()
    {

    }

    public void selectStructure(int id_structure)
    {   

        // The integer from the button is cast unchecked to the structure enum and sent to both the
        // menu and the scenario manager before hiding.
        Main_GUI.selectStructure((Params.Structure)id_structure);
        scenario_manager.enableStructureMode((Params.Structure)id_structure);

        hide();
    }

    public void LocalizateTexts()
    { 
        title.text = Language.Get("structures","Items").ToUpper();
        structures_names[0].text = Language.Get("wood_bridge","Items");
        structures_names[1].text = Language.Get("wood_stairs","Items");
        structures_names[2].text = Language.Get("stone_bridge","Items");
        structures_names[3].text = Language.Get("stone_stairs","Items");
        structures_names[4].text = Language.Get("campfire","Items");
        structures_names[5].text = Language.Get("well","Items");
        structures_names[6].text = Language.Get("table","Items");
        structures_names[7].text = Language.Get("fence","Items");
    }

}

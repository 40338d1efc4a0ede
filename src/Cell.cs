/*
 * Generates one world cell as a SIZE by SIZE grid of blocks held in flat arrays, where -1 marks an
 * empty entry. defineCell, which both constructors run, first picks cell-wide lushness, water and
 * altitude from the cell's world row and column. It then works out which world edges the cell
 * touches and where openings to neighbouring cells sit. Last, it fills height, water, vegetation,
 * rocks and decoration for every block.
 */
using UnityEngine;
using System;


[System.Serializable]
public class Cell {

	public int id;
	public bool b_enemy;
	public long last_time_visited;

	public float lushness;
	public float rockiness;
	public float water;
	public float altitude;
	public int SIZE = Params.CELL_SIZE;

	/// <summary>
	/// Indexed by x * SIZE + y, with x taken from the outer loop of defineCell. x = 0 is the west
	/// edge, x = SIZE-1 the east, y = 0 the south and y = SIZE-1 the north.
	/// </summary>
	public int[] h = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] vegetation = new int[Params.CELL_SIZE * Params.CELL_SIZE]; 
	public int[] structure = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] decoration = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] rocks = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] water_level = new int[Params.CELL_SIZE * Params.CELL_SIZE];

	public int[] harvest = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] harvest_time = new int[Params.CELL_SIZE * Params.CELL_SIZE];

	/// <summary>
	/// Opening block index per side, in slot order west, north, east, south. -1 means that side has
	/// no opening, and it can never match a block index.
	/// </summary>
	public int[] outputs = new int[]{-1, -1, -1, -1};

	public Cell (int _id){
		id = _id;
		defineCell();
	}	

	public Cell(){
		id = 0;
		defineCell();
	}

	void defineCell(){
		b_enemy = true;
		last_time_visited = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

		int row = id / Params.WORLD_SIZE;
		int col = id % Params.WORLD_SIZE;

		// Rows 0, 1, 10 and 11 lose lushness and rows 2 to 6 gain 0.2. A draw of 0.7 in row 3
		// becomes 0.9, inside the 0.2 to 1 clamp.
		lushness = UnityEngine.Random.Range (0.3F, 0.8F);
		
		if(row == 0){
			lushness -= 0.2F;
		}else if(row == 1){
			lushness -= 0.1F;
		}else if(row >= 2 && row < 7){
			lushness += 0.2F;
		}else if(row == 10){
			lushness -= 0.1F;
		}else if(row == 11){
			lushness -= 0.2F;
		}
		
		lushness = Mathf.Clamp(lushness, 0.2F, 1);
		rockiness = UnityEngine.Random.Range (0F, 1F);
		water = UnityEngine.Random.Range (0.3F, 0.6F);
		
		if(col == 11){
			water -= 0.2F;
		}else if(col == 10){
			water -= 0.1F;
		}else if(col < 3){
			water += 0.1F;
		}
		water = Mathf.Clamp(water, 0.3F, 0.8F);
		altitude = UnityEngine.Random.Range (0F, 0.6F);
		int type_map = col / 2;
		
		if(col == 1 || col == 4){
			altitude += 0.2F;
		}else if(col == 2 || col == 3){
			altitude += 0.4F;
		}
		int ct = -1;
		//Check if its border
		int border = -1 ;
		int outDir = -1;

		// Only the first matching side is kept in border, so a corner gets its second side through
		// outDir. Cell 0 gets NORTH, then WEST. The first cell of the last row fails the strict >
		// test, so it gets WEST, then SOUTH.
		if (id < Params.WORLD_SIZE)
			border = 1;  // NORTH
		else if (id > Params.WORLD_SIZE * (Params.WORLD_SIZE - 1))
			border = 2; //SOUTH
		else if (id % Params.WORLD_SIZE == 0)
			border = 3;  //WEST
		else if ((id+1) % Params.WORLD_SIZE == 0)
			border = 4; //EAST

		if ((id+1) % Params.WORLD_SIZE == 0 && border!= -1 && border != 4) {  //CELL IS EAST BUT ALSO A BORDER
			outDir = 4;
		}else if (id % Params.WORLD_SIZE == 0  && border!= -1 && border != 3){ //CELL IS WEST BUT ALSO A BORDER
			outDir = 3;
		}else if (id >= Params.WORLD_SIZE * (Params.WORLD_SIZE - 1) && border!= -1 && border != 2) {  //CELL IS SOUTH BUT ALSO A BORDER
			outDir = 2;
		}else if (id < Params.WORLD_SIZE && border!= -1 && border != 1){ //CELL IS NORTH BUT ALSO A BORDER
			outDir = 1;
		}

		if (id % Params.WORLD_SIZE != 0) {
			outputs[0] = UnityEngine.Random.Range (2, SIZE-2);
		}
		if (id >  Params.WORLD_SIZE-1) {
			// North and south openings appear only in some columns, alternating with row parity. A
			// south opening in an even row, at a column where col+1 is a multiple of 4, is met by
			// a north opening in the odd row below, in the same column.
			if((id / Params.WORLD_SIZE) %2 != 0 && (1+id%Params.WORLD_SIZE) % 4 == 0  
			   || (id / Params.WORLD_SIZE) %2 == 0 && (-1+id%Params.WORLD_SIZE) % 4 == 0)
				outputs[1] = UnityEngine.Random.Range (3, SIZE-1) * SIZE - 1;
		}
		if ((id+1) % Params.WORLD_SIZE != 0) {
			outputs[2] = UnityEngine.Random.Range (SIZE *(SIZE-1)+2, SIZE*SIZE-2);
		}
		if (id < (Params.WORLD_SIZE - 1) * Params.WORLD_SIZE) {
			if((id / Params.WORLD_SIZE) %2 == 0 && (1+id%Params.WORLD_SIZE) % 4 == 0 
			   || (id / Params.WORLD_SIZE) %2 != 0 && (-1+id%Params.WORLD_SIZE) % 4 == 0)
				outputs[3] = UnityEngine.Random.Range (2, SIZE-2) * SIZE;
		}

		for(int i = - SIZE/2; i < SIZE/2; i++){
			for(int j = - SIZE/2; j < SIZE/2; j++){
				ct++;
				//Clean cell
				h[ct] = -1;
				vegetation[ct] = -1;
				structure[ct] = -1;
				decoration[ct] = -1;
				rocks[ct] = -1;
				water_level[ct] = -1;		
				harvest[ct] = -1;
				harvest_time[ct] = 0;

				//1. Define each block (height, rocks, vegetation, structure, decoration)
				int border_dist = 10;
				int x = i + SIZE / 2;
				int y = j + SIZE / 2;

				// The outermost ring gets 2 and the next ring gets 3, with the y test overriding
				// x: x = 0, y = 1 ends at 3.
				if(x == 0 || x == SIZE -1){
					border_dist = 2;
				}else if(x == 1 || x == SIZE - 2){
					border_dist = 3;
				}
				if(y == 0 || y == SIZE -1){
					border_dist = 2;
				}else if(y == 1 || y == SIZE - 2){
					border_dist = 3;
				}

				bool isOutput = checkOutput(ct);
				// On the two outer rings, a block that is not an opening is left empty when this
				// draw is 0. With water 0.5 the draw runs from 0 to 4, so that happens about one
				// time in five.
				int rockCount = UnityEngine.Random.Range(0, (int)((1-water)*10));

				if(!isOutput && rockCount == 0 && border_dist <= 3){
					continue;
				}
				// On a world edge, the two outermost lines of blocks on that side stay empty.
				// outDir does the same for a corner's second side.
				if(border != -1 && ((border == 3 && ct < Params.CELL_SIZE * 2) || (border == 4 && ct >= Params.CELL_SIZE * (Params.CELL_SIZE - 2)) 
				                 ||  (border == 2 && (ct % Params.CELL_SIZE == 0 || (ct-1) % Params.CELL_SIZE == 0))
				                 ||  (border == 1 && ((ct+1) % Params.CELL_SIZE == 0 || (ct+2) % Params.CELL_SIZE == 0)))){
					continue;
				}
				if(outDir != -1 && ((outDir == 3 && ct < Params.CELL_SIZE * 2) || (outDir == 4 && ct >= Params.CELL_SIZE * (Params.CELL_SIZE - 2)) 
				   ||  (outDir == 2 && (ct % Params.CELL_SIZE == 0 || (ct-1) % Params.CELL_SIZE == 0))
				   ||  (outDir == 1 && ((ct+1) % Params.CELL_SIZE == 0 || (ct+2) % Params.CELL_SIZE == 0)))){
					continue;
				}
				bool hSet = false;
				if(border != -1 && ((border == 3 && ct < (Params.CELL_SIZE + 2) * 2) || (border == 4 && ct >= (Params.CELL_SIZE - 2) * (Params.CELL_SIZE - 2)) 
				   ||  (border == 2 && ((ct-2) % Params.CELL_SIZE == 0 || (ct-3) % Params.CELL_SIZE == 0))
				   ||  (border == 1 && ((ct+3) % Params.CELL_SIZE == 0 || (ct+4) % Params.CELL_SIZE == 0)))){
					
					h[ct] = UnityEngine.Random.Range(0,2);
					hSet = true;
				}else if(outDir != -1 && ((outDir == 3 && ct < (Params.CELL_SIZE + 2) * 2) || (outDir == 4 && ct >= (Params.CELL_SIZE - 2) * (Params.CELL_SIZE - 2)) 
				    ||  (outDir == 2 && (ct % Params.CELL_SIZE == 0 || (ct-1) % Params.CELL_SIZE == 0))
				    ||  (outDir == 1 && ((ct+1) % Params.CELL_SIZE == 0 || (ct+2) % Params.CELL_SIZE == 0)))){
					
					h[ct] = UnityEngine.Random.Range(0,2);
					hSet = true;
				}
				if(!hSet){
					if(Mathf.Abs (i) < 2 || Mathf.Abs (j) < 2){
						h[ct] = 2;
					}else{
						h[ct] = UnityEngine.Random.Range(1,4);
					}
					if(border_dist == 2 || border_dist == 3){
						if(UnityEngine.Random.Range(0,2) == 0){
							h[ct] += UnityEngine.Random.Range (-1,1);
						}
					}
					// The altitude offset truncates toward zero: 0.9 gives (int)1.6 = 1 and 0.2
					// gives (int)-1.2 = -1. Only altitudes strictly between 0.25 and 0.75 add
					// nothing. The sum is then kept within 0 to 4.
					h[ct] += (int)((altitude-0.5F)*4);
					h[ct] = Mathf.Clamp(h[ct], 0, 4);
				}

				// Opening blocks get no water, plants, rocks or decoration. With water 0.5 the
				// draw below runs from 0 to 7, so one block in eight becomes water at its own
				// height.
				if(!isOutput){
					if(water >=-5 && UnityEngine.Random.Range(0, (int) (10 * (1-water)) + 3) == 0 ){
						water_level[ct] = h[ct];
					}else{
						// With lushness 0.5 and rockiness 0.6 the counts are 4 and 3. A count of
						// 0-3 then places vegetation, 4-6 rocks, 7 decoration and 8-14 nothing.
						int count = UnityEngine.Random.Range(0, 15);
						int lushCount = (int)(lushness * 8);
						int rockinessCount = (int)(rockiness * 5);
						if(count < lushCount){
							vegetation[ct] = UnityEngine.Random.Range(0, 12);
						}else if(count < lushCount + rockinessCount){
							rocks[ct] = UnityEngine.Random.Range(0, 12);
						}else if(count == lushCount + rockinessCount){
							decoration[ct] = UnityEngine.Random.Range(0, 2);
						}
					}
				}
			}
		}
	}
	public bool checkOutput(int id){
		for(int i = 0; i < outputs.Length; i++){
			if(id == outputs[i]){
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Returns the slot of the matching opening, from 0 to 3. A block that is not an opening also
	/// returns 0, the same as the west slot, so the result names a direction only once checkOutput
	/// is true.
	/// </summary>
	public int getOutPutDirection(int id){
		for(int i = 0; i < outputs.Length; i++){
			if(id == outputs[i]){
				return i;
			}
		}
		return 0;
	}
	public bool isWaterBlock(int idx){

		if(water_level[idx] != -1){
			return true;
		}
		return false;
	}
}

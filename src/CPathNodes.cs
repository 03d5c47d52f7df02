using UnityEngine;

/// <summary>
/// Graph of walkable path nodes built from tagged scene objects. Friends holds indices into
/// NodeList, and only the first NrFriends entries are valid.
/// </summary>
public class CPathNodes{
	const float NodeHeights = 0.1f; //how high above the terrain a node is

	CPathNode[] NodeList;
	
	public CPathNodes (){ }
	
	//Fill the pathnode array with data from the objects in the scene
	public void Setup(){
	//Gather objects
	GameObject[] nodes =  GameObject.FindGameObjectsWithTag("PathNode");
	GameObject[] nodeSenders =  GameObject.FindGameObjectsWithTag("PathNodeSender");
	// With no "PathNode" objects NodeList stays null, so every later lookup needs Setup to have
	// found at least one node.
	if (nodes.Length == 0) {
	    return;
	}
	
	//Create the array of nodes
	NodeList = new CPathNode[nodes.Length + nodeSenders.Length];
	// Add all normal nodes
	for (int c = 0; c < nodes.Length; c++) {
		NodeList [c] = new CPathNode ();
		NodeList [c].Position = new Vector3 (0, 0, 0);
		NodeList [c].Position.Set (nodes [c].transform.position.x, NodeHeights, nodes [c].transform.position.z);				
		NodeList [c].NrFriends = 0;
		// Normal nodes never link to senders, so at most nodes.Length - 1 friends fit here.
		NodeList [c].Friends = new int[(nodes.Length)]; //Max size of this is the size of the main array
		NodeList [c].Sender = false;		
	}
	
	// add all path node senders
	int index;
	for( int i = 0; i < nodeSenders.Length; i++){
		index = nodes.Length+i;
		NodeList [index] = new CPathNode ();
		NodeList [index].Position = new Vector3 (0, 0, 0);
		NodeList [index].Position.Set (nodeSenders [i].transform.position.x, NodeHeights, nodeSenders [i].transform.position.z);				
		NodeList [index].NrFriends = 0;
		// Senders may link to every other node, normal or sender, so their array spans the whole
		// list.
		NodeList [index].Friends = new int[(nodes.Length+nodeSenders.Length)]; //Max size of this is the size of the main array
		NodeList [index].Sender = true;			
	}
	
	//Establish node connections
	for (int a = 0; a < NodeList.Length; a++) {
		for (int b = 0; b < NodeList.Length; b++) {
			//Skip assigning value to self
			if (a == b) continue;			
			//Skip if shortcut is illegal (path node sender only connects to other path node sender)
			if (NodeList[a].Sender == false && NodeList[b].Sender == true) continue;
			
			//Check if there's a clear line between the nodes
			if(!Physics.Linecast(NodeList[a].Position, NodeList[b].Position, 1))
			{
				// The post-increment writes into the next free slot and grows the count in one
				// step.
				NodeList[a].Friends[NodeList[a].NrFriends++] = b; //Add B as a's friend
			}
		}
	}

	// Debug lines are drawn only when the player preference is set.
	if (PlayerPrefsUtility.GetBoolValue(PlayerPrefsUtility.DebugPathLines, false)) {
		ShowConnections();	
	}	
  }
	
	//Show debug lines for all the node relations
	private void ShowConnections(){
		for (int i = 0; i < NodeList.Length; i++) {
			// Sender links are not drawn, only links from normal nodes.
			if (NodeList[i].Sender) continue;
			
			for(int j = 0; j < NodeList[i].NrFriends; j++){
				GameObject g = new GameObject("Line");			
				LineRenderer l = (LineRenderer)g.AddComponent("LineRenderer");				
				l.SetPosition(0, NodeList[i].Position);
				l.SetPosition(1, NodeList[NodeList[i].Friends[j]].Position);
				l.SetWidth(NodeHeights, NodeHeights);
			}
		}		
	}
	
	//Returns the path nodes position
	public void GetPosFromNodeIndex(int NodeIndex, out Vector3 NodePos){
		NodePos = NodeList[NodeIndex].Position;
	}
	
	//Returns closest node to current location
	public void GetClosestPathNode(Vector3 Pos, out int NodeIndex, bool canSeeSenders)
	{		
		int ClosestNode = 0;
		// Starts larger than any real distance, so the first visible node always wins.
		float ClosestDist = uint.MaxValue;		
		for (int i = 0; i < NodeList.Length; i++) {
			if (NodeList[i].Sender && !canSeeSenders) continue;
				
			if(Physics.Linecast(Pos, NodeList[i].Position, 1)) continue;
			
			//Check distance
			float temp = Vector3.Distance(Pos, NodeList[i].Position);
			// Only a strictly farther node is skipped, so on a tie the later index replaces the
			// earlier one.
			if (ClosestDist < temp) continue;
			
			ClosestNode = i;
			ClosestDist = temp;
		  }
      // If no node is in clear sight, this stays at index 0 even though that node may be blocked.
      NodeIndex = ClosestNode;
	}
	
	//Returns closest node to a targets current location
	//The predictive version of GetClosestPathNode should be used against moving targets
	public void GetClosestPathNodeTo(Vector3 CurrentPos, Vector3 TargetPos, out int NodeIndex, bool canSeeSenders)
	{		
		int ClosestNode = 0;
		float ClosestDist = uint.MaxValue;		
		for (int i = 0; i < NodeList.Length; i++) {
			if (NodeList[i].Sender && !canSeeSenders) continue;
				
			if(Physics.Linecast(CurrentPos, NodeList[i].Position, 1)) continue;
			
			//Check distance
			float temp = Vector3.Distance(CurrentPos, NodeList[i].Position) + Vector3.Distance(TargetPos, NodeList[i].Position);
			if (ClosestDist < temp) continue;
			
			ClosestNode = i;
			ClosestDist = temp;
		}
		NodeIndex = ClosestNode;
	}
	
	//Returns a pathnode in the direction we're going
	//Will try to maintain current rotation, but this will change if there's a sharp corner ahead
	public void GetNextPathNode(Transform t, int CurrNode, out int NodeIndex){
		int ClosestNode = 0;
		// Vector3.Angle never exceeds 180, so any friend can be chosen.
		float ClosestDist = 180;
		
		//Find closest node
		for ( int i = 0; i < NodeList[CurrNode].NrFriends; i++){
			int CurrFriend = NodeList[CurrNode].Friends[i];
			
			//Skip this pathnode if it doesnt help us
			if (NodeList[CurrFriend].NrFriends < 2) continue;
				
			float tempAng = Vector3.Angle(NodeList[CurrFriend].Position - t.position, t.forward);
			if (tempAng > ClosestDist) continue;
			ClosestNode = CurrFriend;
			ClosestDist = tempAng;
		}//EndForeach
		// Falls back to node 0 when no friend qualifies.
		NodeIndex = ClosestNode;
	}
	
	//Returns next pathnode that will lead the script towards a target
	public void GetNextPathNodeTo(Transform t, Vector3 targetDirr, int CurrNode, out int NodeIndex){
		
	
		int ClosestNode = 0;
		float ClosestDist = 180;

		for ( int i = 0; i < NodeList[CurrNode].NrFriends; i++){
			int CurrFriend = NodeList[CurrNode].Friends[i];
			
			//Skip this pathnode if it doesnt help us
			if (NodeList[CurrFriend].NrFriends < 2) continue;
				
			// Picks the friend whose direction from us is closest to targetDirr.
			float tempAng = Vector3.Angle(NodeList[CurrFriend].Position - t.position, targetDirr);
			if (tempAng > ClosestDist) continue;
			ClosestNode = CurrFriend;
			ClosestDist = tempAng;
		}//EndForeach
		NodeIndex = ClosestNode;
	}
	
	///////////////////////////////
	//Path node data structure
	public class CPathNode{
		public Vector3 Position;
		public int[] Friends;
		public int NrFriends;
		public bool Sender;
	}//EndClass CPathNode
}//EndClass CPathNodes

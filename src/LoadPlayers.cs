/*
 * Spawns four players per team at fixed rink positions and wires each one into the controllers,
 * HUD, off-screen indicators and instant-replay targets, and, in multiplayer, into the network
 * object list, then dresses the players in team materials. Start runs Load once. Load first loads
 * the materials, then builds TEAM_1 and then TEAM_2: three skaters and a goalie per team, with the
 * center taking current-player control. Only after all four players of a team exist does it share
 * the team list, assign controls, team and goal, and apply materials, in that order, because the
 * materials depend on the team value. It ends by registering the puck in multiplayer and switching
 * the game to its intro state.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadPlayers : MonoBehaviour
{
	public GameObject playerObj;
	public GameObject playerGoalieObj;
	public Material highlight1;
	public Material highlight2;
	
	Material chestMatP1;
	Material headHandsMatP1;
	Texture logoTexP1;
	
	Material chestMatP2;
	Material headHandsMatP2;
	Texture logoTexP2;
		
	//TEAM_1, TEAM_2
    //Center, Winger, Defenseman, Goalie
	List<Vector3>[] teamPositions = new List<Vector3>[2] {
		new List<Vector3> {
			// Team 2's entries mirror team 1's across z = 0. Load adds a further ±4.5 z offset to
			// the skaters only.
			new Vector3(20, 0, -7),
			new Vector3(30, 0, -20),
			new Vector3(10, 0, -20),
			new Vector3(20.5f, 0, -36)
		},//Team1
		new List<Vector3> {
			new Vector3(20, 0, 7),
			new Vector3(30, 0, 20),
			new Vector3(10, 0, 20),
			new Vector3(20.5f, 0, 36)
		}//Team2
	};

	/// <summary>
	/// Load calls this only for the center (j = 0), so each team starts the match controlling its
	/// center.
	/// </summary>
	void AssignCurrentPlayer(Player p_player, PlayerTeam.eTeam p_team)
	{
		if(p_team == PlayerTeam.eTeam.TEAM_1)
		{
			GameManager.instance.controller1.currentPlayer = p_player;
		}
		else
		{
			GameManager.instance.controller2.currentPlayer = p_player;
		}
		
		GameHudManager.instance.ChangePlayer(p_player, p_team);
	}
	
	/// <summary>
	/// Players and images must be added in pairs, because OffScreenIndicator matches
	/// checkPlayerList[i] with indicatorList[i]. Goalies are never added.
	/// </summary>
	void AddOffScreenIndicators(Player p_player, PlayerTeam.eTeam p_team) {
		OffScreenIndicator.instance.checkPlayerList.Add(p_player);
		Sprite sprite = null;
		if(p_team == PlayerTeam.eTeam.TEAM_1) {
			sprite = OffScreenIndicator.instance.player1Sprite;
		} else {
			sprite = OffScreenIndicator.instance.player2Sprite;
		}
		OffScreenIndicator.instance.AddImage(sprite);
	}

	/// <summary>
	/// Load calls this for skaters only. Team 2 also flips isCC on its highlight's RotateHighlight.
	/// </summary>
	void AssignHighlight(Player p_player, PlayerTeam.eTeam p_team)
	{
		if(p_team == PlayerTeam.eTeam.TEAM_1)
		{
			p_player.highlightObj.GetComponent<MeshRenderer>().material = highlight1;
		}
		else
		{
			p_player.highlightObj.GetComponent<RotateHighlight>().isCC = true;
			p_player.highlightObj.GetComponent<MeshRenderer>().material = highlight2;
		}
	}
		
	/// <summary>
	/// Reading Renderer.material gives each chest renderer its own material instance, so the shared
	/// team chest material only supplies the textures and number colour. The head and hands get the
	/// shared team material itself.
	/// </summary>
	void AssignMaterials(Player p_player) {
		// The team enum is cast straight to PlayerPrefs.ePlayer, so playerTeam.team must already
		// be set. That is why Load runs this after its controls loop.
		PlayerPrefs.PlayerData playerData = PlayerPrefs.GetPlayerData(p_player.playerStats.type, (PlayerPrefs.ePlayer)p_player.playerTeam.team);
		
		PlayerMaterialReference reference = p_player.GetComponent<PlayerMaterialReference>();
		if(p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1) {
			reference.chestRenderer.material.SetTexture("_MainTex", chestMatP1.GetTexture("_MainTex"));
			reference.chestRenderer.material.SetTexture("_LogoTex", chestMatP1.GetTexture("_LogoTex"));
			reference.chestRenderer.material.SetColor("_ColorNumber", chestMatP1.GetColor("_ColorNumber"));
			// The number texture path is built from the jersey number, so a number with no
			// matching texture under Resources gives a null texture.
			reference.chestRenderer.material.SetTexture("_NumberTex", Resources.Load("jersey/numbers/" + playerData.number) as Texture);
			
			reference.headRenderer.material = headHandsMatP1;
			reference.handLeftRenderer.material = headHandsMatP1;
			reference.handRightRenderer.material = headHandsMatP1;
			// Only the left fight hand is checked. A prefab with a left fight-hand renderer must
			// also have a right one.
			if(reference.fightHandLeftRenderer != null) {
				reference.fightHandLeftRenderer.material = headHandsMatP1;
				reference.fightHandRightRenderer.material = headHandsMatP1;
			}
		} else {
			reference.chestRenderer.material.SetTexture("_MainTex", chestMatP2.GetTexture("_MainTex"));
			reference.chestRenderer.material.SetTexture("_LogoTex", chestMatP2.GetTexture("_LogoTex"));
			reference.chestRenderer.material.SetColor("_ColorNumber", chestMatP2.GetColor("_ColorNumber"));
			reference.chestRenderer.material.SetTexture("_NumberTex", Resources.Load("jersey/numbers/" + playerData.number) as Texture);
			
			reference.headRenderer.material = headHandsMatP2;
			reference.handLeftRenderer.material = headHandsMatP2;
			reference.handRightRenderer.material = headHandsMatP2;
			if(reference.fightHandLeftRenderer != null) {
				reference.fightHandLeftRenderer.material = headHandsMatP2;
				reference.fightHandRightRenderer.material = headHandsMatP2;
			}
		}
	}
	
	/// <summary>
	/// Team 1 always uses the default materials from Resources. Team 2 uses the pre-game choice,
	/// and if no chest material was chosen, both the chest and head materials fall back to the
	/// defaults.
	/// </summary>
	void LoadMaterials() {
		chestMatP1 = Resources.Load("materials/jersey/player1chest") as Material;
		headHandsMatP1 = Resources.Load("materials/jersey/player1handshead") as Material;
		
		chestMatP2 = PreGameManager.player2ChestMaterial;
		headHandsMatP2 = PreGameManager.player2HeadMaterial;
		if(chestMatP2 == null) {
			chestMatP2 = Resources.Load("materials/jersey/player2chest") as Material;
			headHandsMatP2 = Resources.Load("materials/jersey/player2handshead") as Material;
		}
	}
	
	void Load()
	{		
		LoadMaterials();
		// This counter runs across both teams and all roles, so every avoidance node gets a
		// distinct name: NODE: 0, NODE: 1, and so on.
		int idx = 0;
	
		for(int i=0; i<2; i++)
		{
			PlayerTeam.eTeam team = PlayerTeam.eTeam.TEAM_1;
			if(i == 1)
			{
				team = PlayerTeam.eTeam.TEAM_2;
			}
		
			List<Player> teamList = new List<Player>();

			for(int j=0; j<4; j++)
			{
				GameObject obj = null;
				// Slots 0–2 use the skater prefab and slot 3 uses the goalie prefab, matching the
				// role order in teamPositions.
				if(j != 3)
				{
					obj = Instantiate(playerObj);
				} else {
					obj = Instantiate(playerGoalieObj);
				}

				obj.transform.position = teamPositions[i][j];

				Player player = obj.GetComponent<Player>();
				teamList.Add(player);
				
				if(team == PlayerTeam.eTeam.TEAM_2)
				{
					if(j != 3) {
						// Subtracting (0, 0, -4.5) moves team 2 skaters to higher z. The center
						// goes from z 7 to 11.5 and then skates toward the centre line at -7.5.
						// Team 1 skaters go from -7 to -11.5 at +7.5. Team 2's goalie gets only a
						// velocity, and team 1's goalie gets neither change.
						player.body.position -= new Vector3(0, 0, -4.50f);
						player.body.velocity = new Vector3(0, 0, -7.5f);
					} else {
						player.body.velocity = new Vector3(0, 0, -6.0f);
					}
				}
				else if(j != 3)
				{
					player.body.position += new Vector3(0, 0, -4.50f);
					player.body.velocity = new Vector3(0, 0, 7.5f);
				}

				switch(j) {
					case 0:
					{
						player.playerStats.type = PlayerStats.eType.CENTER;
						AssignCurrentPlayer(player, team);
						AddOffScreenIndicators(player, team);
						
						obj.name = "PLAYER: " + team + "_CENTER ";

            			// In multiplayer only TEAM_1 gets an AI component. Otherwise both teams
            			// get one unless GameManager.noAI is set. The same rule repeats for the
            			// winger and defenseman, and the goalie gets no AI component here.
            			if (MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
						{
							if (team == PlayerTeam.eTeam.TEAM_1)
								obj.AddComponent<AICenter>();
						}
						else if (!GameManager.instance.noAI)
							obj.AddComponent<AICenter>();

						if(team == PlayerTeam.eTeam.TEAM_1) {
							// Each role and team gets its own layer. These layer names must exist
							// in the project, because NameToLayer returns -1 for an unknown name.
							player.body.gameObject.layer = LayerMask.NameToLayer("PLAYER_CENTER_NODES");
						} else {
							player.body.gameObject.layer = LayerMask.NameToLayer("PLAYER_CENTER_NODES2");
						}
						
						foreach(Transform t in player.avoidanceNodes) {
							t.name = "NODE: "  + idx++;
						}
					}
					break;
					
					case 1:
					{
						player.playerStats.type = PlayerStats.eType.WINGER;
						AddOffScreenIndicators(player, team);
						obj.name = "PLAYER: " + team + "_WINGER ";
						
						if (MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
						{
							if(team == PlayerTeam.eTeam.TEAM_1)
								obj.AddComponent<AIWinger>();
						}
						else if(!GameManager.instance.noAI)
							obj.AddComponent<AIWinger>();
						
						if(team == PlayerTeam.eTeam.TEAM_1) {
							player.body.gameObject.layer = LayerMask.NameToLayer("PLAYER_WINGER_NODES");
						} else {
							player.body.gameObject.layer = LayerMask.NameToLayer("PLAYER_WINGER_NODES2");
						}
						
						foreach(Transform t in player.avoidanceNodes) {
							t.name = "NODE: "  + idx++;
						}
					}
					break;
					
					case 2:
					{
						player.playerStats.type = PlayerStats.eType.DEFENSEMAN;
						AddOffScreenIndicators(player, team);

						if (MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
						{
							if(team == PlayerTeam.eTeam.TEAM_1)
								obj.AddComponent<AIDefender>();
						}
						else if(!GameManager.instance.noAI)
							obj.AddComponent<AIDefender>();
						
						obj.name = "PLAYER: " + team + "_DEFENSEMAN ";
						
						if(team == PlayerTeam.eTeam.TEAM_1) {
							player.body.gameObject.layer = LayerMask.NameToLayer("PLAYER_DEFENDER_NODES");
						} else {
							player.body.gameObject.layer = LayerMask.NameToLayer("PLAYER_DEFENDER_NODES2");
						}
						
						foreach(Transform t in player.avoidanceNodes) {
							t.name = "NODE: "  + idx++;
						}
					}
					break;
					
					case 3:
					{
						player.playerStats.type = PlayerStats.eType.GOALIE;
						
						obj.name = "PLAYER: " + team + "_GOALIE ";
						
						if(team == PlayerTeam.eTeam.TEAM_1) {
							player.body.gameObject.layer = LayerMask.NameToLayer("PLAYER_GOALIE_NODES");
						} else {
							player.body.gameObject.layer = LayerMask.NameToLayer("PLAYER_GOALIE_NODES2");
						}
						
						foreach(Transform t in player.avoidanceNodes) {
							t.name = "NODE: "  + idx++;
						}
					}
					break;
				}
				
				// Only skaters get a highlight, matching the earlier j != 3 checks on the offsets.
				if(j != 3) {
					AssignHighlight(player, team);
				}
			
				// Each player adds two replay targets (body and rotation target), and each skater
				// adds its two hands as well: 3 × 4 + 2 = 14 per team, 28 in all.
				// InstantReplayManager stores poses in this same order.
				GameManager.instance.irm.targets.Add(player.body.transform);
				GameManager.instance.irm.targets.Add(player.rotateForwardBody.target);
				
				if(j != 3) {
					GameManager.instance.irm.targets.Add(player.leftHand.transform);
					GameManager.instance.irm.targets.Add(player.rightHand.transform);
				}
				
				// Only skaters are registered here. The id passed is the list's current count,
				// shifted by +6 or -6 on a non-lobby-owner. If each AddToList call adds one entry,
				// the owner gives team 1 ids 0–5 and team 2 ids 6–11, while a non-owner gives team
				// 1 ids 6–11 and team 2 ids 0–5. TEAM_1 is registered with true and keeps local
				// rotation; TEAM_2 is registered with false and has doNotRotate set.
				if(MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
				{
					Debug.Log("ARE WE LOBBY OWNER: " + (LobbyManager.instance.lobbyOwner == Steamworks.SteamUser.GetSteamID()));
					if (LobbyManager.instance.lobbyOwner == Steamworks.SteamUser.GetSteamID())
					{
						if(j != 3)
						{
							if (team == PlayerTeam.eTeam.TEAM_1)
							{
								Debug.Log("TEAM 1: " + obj.name);
								MultiplayerManager.instance.AddToList(MultiplayerManager.instance.networkObjIdList.Count, player.body.gameObject, true);
								MultiplayerManager.instance.AddToList(MultiplayerManager.instance.networkObjIdList.Count, player.rotateForwardBody.target.gameObject, true);
                                player.rotateForwardBody.doNotRotate = false;
                            }
							else if (team == PlayerTeam.eTeam.TEAM_2)
							{
								Debug.Log("TEAM 2: " + obj.name);
								MultiplayerManager.instance.AddToList(MultiplayerManager.instance.networkObjIdList.Count, player.body.gameObject, false);
								MultiplayerManager.instance.AddToList(MultiplayerManager.instance.networkObjIdList.Count, player.rotateForwardBody.target.gameObject, false);
                                player.rotateForwardBody.doNotRotate = true;
                            }
						}
					}
					else
					{
						if(j != 3)
						{
							if (team == PlayerTeam.eTeam.TEAM_1)
							{
								MultiplayerManager.instance.AddToList(MultiplayerManager.instance.networkObjIdList.Count + 6, player.body.gameObject, true);
								MultiplayerManager.instance.AddToList(MultiplayerManager.instance.networkObjIdList.Count + 6, player.rotateForwardBody.target.gameObject, true);
                                player.rotateForwardBody.doNotRotate = false;
                            }
							else if (team == PlayerTeam.eTeam.TEAM_2)
							{
								MultiplayerManager.instance.AddToList(MultiplayerManager.instance.networkObjIdList.Count - 6, player.body.gameObject, false);
								MultiplayerManager.instance.AddToList(MultiplayerManager.instance.networkObjIdList.Count - 6, player.rotateForwardBody.target.gameObject, false);
                                player.rotateForwardBody.doNotRotate = true;
                            }
						}
					}
				}
			}
			
			// The team list is shared only after all four players exist, so every player sees the
			// full roster.
			foreach(Player p in teamList) {
				p.playerTeam.teamList = teamList;
			}
			
			//Assign Controls
			foreach(Player p in teamList)
			{
				// The team value is set here. AssignMaterials, which runs next, reads it.
				if(team == PlayerTeam.eTeam.TEAM_1)
				{
					p.controls = GameManager.instance.controller1;
					p.playerTeam.team = PlayerTeam.eTeam.TEAM_1;
					p.goal = GameManager.instance.goalManager1;
				}
				else
				{
					p.controls = GameManager.instance.controller2;
					p.playerTeam.team = PlayerTeam.eTeam.TEAM_2;
					p.goal = GameManager.instance.goalManager2;
				}
			}
			
			foreach(Player p in teamList) {
				AssignMaterials(p);
			}
		}
		
		// The puck is registered after every player, with the same owner flag pattern as team 1's
		// skaters.
		if(MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
		{
			if (LobbyManager.instance.lobbyOwner == Steamworks.SteamUser.GetSteamID())
			{
				MultiplayerManager.instance.AddToList(MultiplayerManager.instance.networkObjIdList.Count, PuckAI.instance.body.gameObject, true);
			}
			else
			{
				MultiplayerManager.instance.AddToList(MultiplayerManager.instance.networkObjIdList.Count, PuckAI.instance.body.gameObject, false);
			}
		}

		// Load ends by putting the game into its intro state and showing the instant-replay HUD.
		GameManager.instance.state = GameManager.eState.INTRO;
		GameHudManager.instance.ShowInstantReplay();
	}
	
	void Start()
	{
		Load();
	}
	
	void OnCollisionEnter(Collision collision) {
		// This fires only if this object has a collider and takes part in a collision.
		Debug.Log("HITTING SOMETHING");
	}
}

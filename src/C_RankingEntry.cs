/*
 * Data for one ranking row, shared by reference with its display row.
 */
using UnityEngine;

class C_RankingEntry {

	public Texture2D picture;
    public string id;
	public string name;
	public int score;
}

// The player's "TutorialMission" scene: the mission scene in its tutorial form (no spawns, no saving)
// with the TutorialMessage box that steps the player through it.
using UnityEngine;

static class TutorialMissionScene
{
	[Scene("TutorialMission")]
	public static void Build()
	{
		GlobalMissionScene.BuildMission(true);

		GameObject box = Kit.Obj("Tutorial Message", null, 0, 5, -3);
		Kit.Add<MeshRenderer>(box).m_Size = new Vector3(14, 4, 1);
		TutorialMessage message = Kit.Add<TutorialMessage>(box);
		message.m_Caption = Kit.Text("Tutorial Text", box, "", 0, 0.5f, -0.1f);
		GameObject next = Kit.Quad("Tutorial Next", box, 5.5f, -1.3f, -0.1f, 2, 0.8f);
		Kit.Add<Clickable3DObject>(next).m_CameraTag = "MainCamera";
		Kit.Text("Tutorial Next Caption", next, "Next", 0, 0, -0.1f);
		message.m_Next = next.GetComponent<Clickable3DObject>();
	}
}

/*
 * Declares a callback type that receives a GameData and the states of a stage. A stage moves from
 * Created through Starting and Playing to Finished, and Paused is a separate member outside that
 * sequence.
 */
using Barrage.Input;
using Barrage.GUI;
using Barrage.Global;
using Barrage.Shaders;
using Barrage.GUI.Controls;
using Barrage.Meshes;
using Barrage.Textures;
using Barrage.Meshes.Text;
using Barrage.Elements;
using Barrage.Language;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Scores;
using System.Xml.Serialization;
using AvatarNinja.Sections;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarNinja.Logic
{
	delegate void GameEventHandler(GameData data);

	public enum StageState
	{
		Created,
		Starting,
		Playing,
		Finished,
		Paused
	}
}

// Stand-in for the engine's game framework (namespaces Barrage.GameUtils.Game, .GameUtils.Sections,
// .GameUtils.Awards, .GameUtils.Player): the base game (start-up, config, template, section ids,
// finishing the game), the section that owns a layout, the awards list and the player profiles.
// The console's marketplace answers unpaid: a purchase never happens.
using System;
using System.Collections.Generic;
using System.IO;
using Barrage.Global;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GameUtils.Storage;
using Barrage.Render;
using Barrage.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Barrage.GameUtils.Game
{
    public enum BarrageSectionIds { MainMenu = 0, Loading = 6, Settings = 8, OtherGamesScreen = 11 }

    /// <summary>States that are not a section's id: the game is never in them here.</summary>
    public enum BaseGameStates { Game = 5, Paused = 100, PostGame = 101, AwardsAnimation = 102 }

    public abstract class BaseGame : Barrage.Game
    {
        protected BaseGame(string containerName)
        {
            StorageManager.Instance.ContainerName = containerName;
        }

        /// <summary>Loads the config, registers the template, preloads, and opens the main menu.</summary>
        protected internal override void Initialize()
        {
            LoadConfig();
            LoadTemplate();
            PreloadThings();
            GoToMainMenu();
        }

        public virtual void LoadConfig()
        {
        }

        protected virtual void LoadTemplate()
        {
        }

        protected virtual void PreloadThings()
        {
        }

        /// <summary>Assets are placeholders handed out by name, so there is nothing to read ahead.</summary>
        public static void preloadAssetDir<T>(string directory)
        {
        }

        /// <summary>Preloading finishes before the first frame.</summary>
        public void WaitForPreloadFinish()
        {
        }

        protected virtual bool IsSignInSafe(int state)
        {
            return true;
        }

        protected virtual bool IsMenuState(int state)
        {
            return true;
        }

        public override Barrage.GameSection GetSection(int sectionId)
        {
            throw new ArgumentOutOfRangeException("sectionId", sectionId, "No section has this id.");
        }

        public void GoToMainMenu()
        {
            NextGameSectionId = (int)BarrageSectionIds.MainMenu;
        }

        /// <summary>Ends the game: the engine stops after this frame.</summary>
        public virtual void FinishGame()
        {
            Engine.Exit();
        }
    }

    public static class GameUtils
    {
        /// <summary>Opens the marketplace for the player; the marketplace answers unpaid.</summary>
        public static void TryBuy(PlayerIndex player, Layout layout)
        {
            Guide.ShowMarketplace(player);
        }
    }
}

namespace Barrage.GameUtils.Sections
{
    /// <summary>A section showing a layout, which takes the pad's presses every frame.</summary>
    public abstract class LayoutSection : Barrage.GameSection
    {
        readonly Layout layout;
        Scene defaultScene;

        protected LayoutSection(Layout layout)
        {
            this.layout = layout;
        }

        protected LayoutSection(string layoutName) : this(Layout.Load(layoutName))
        {
        }

        public Layout Layout { get { return layout; } }

        public Scene DefaultScene { get { return defaultScene ?? (defaultScene = new LayoutScene(layout)); } }

        protected override void initScenes()
        {
            AddScene(DefaultScene);
        }

        protected override void initRenderProcesses()
        {
            RenderProcess process = new RenderProcess();
            process.addSource(DefaultScene);
            AddRenderProcess(process);
        }

        public void RegisterButtonEvent(string path, ButtonHandler handler)
        {
            ((Button)layout.GetControl(path)).OnInteraction += handler;
        }

        public void UnRegisterButtonEvent(string path, ButtonHandler handler)
        {
            ((Button)layout.GetControl(path)).OnInteraction -= handler;
        }

        public void RegisterGroupCancelEvent(string groupId, GroupHandler handler)
        {
            ((Group)layout.GetControl(groupId)).OnCancel += handler;
        }

        public override void MainLoop()
        {
            layout.Update();
        }

        public override void Dispose()
        {
            if (defaultScene != null)
                defaultScene.Dispose();
            layout.Dispose();
        }
    }
}

namespace Barrage.GameUtils.Awards
{
    /// <summary>The game's awards and which of them each gamer has; the game defines none, so nobody has any.</summary>
    public class AwardManager
    {
        public static AwardManager Instance { get; } = new AwardManager();

        internal IEnumerable<string> AwardsOf(string gamer)
        {
            return new string[0];
        }

        /// <summary>Checks the award conditions; with no awards defined, none can be won.</summary>
        public void Update()
        {
        }

        /// <summary>Writes the gamers' awards, a line a gamer, to awards.txt in the storage container.</summary>
        public void Save()
        {
            StorageManager.Instance.Exec((container, parameters) =>
                File.WriteAllLines(Path.Combine(container.Path, "awards.txt"), new string[0]), null, StorageManager.IOType.Write);
        }
    }

    /// <summary>Where the award pop-ups are drawn.</summary>
    public class AwardsScene : Barrage.Scenes.Scene2D
    {
        public static AwardsScene Instance { get; } = new AwardsScene();
    }
}

namespace Barrage.GameUtils.Player
{
    public static class Player
    {
        public static bool IsSignedIn(PlayerIndex player)
        {
            return Gamer.SignedInGamers[player] != null;
        }

        /// <summary>The gamertag of the profile on that pad, else a name for the pad.</summary>
        public static string GetPlayerName(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            return gamer != null ? gamer.Gamertag : "Player " + ((int)player + 1);
        }
    }
}

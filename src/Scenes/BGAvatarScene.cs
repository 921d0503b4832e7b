using System;
using System.Linq;

using Barrage;
using Barrage.Global;
using Barrage.Elements;
using Barrage.GameUtils.Meshes.Avatar;
using Barrage.Input;
using Barrage.GameUtils.Player;
using AvatarNinja.Items.Menu;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarNinja.Scenes
{
    // Scene showing a running avatar in the background
    internal class BGAvatarScene : Scene
    {
        // Singleton
        private static BGAvatarScene instance;
        public static BGAvatarScene Instance
        {
            get
            {
                // The scene is created lazily on first access, and only one scene is ever created.
                if (instance == null)
                    instance = new BGAvatarScene();
                return instance;
            }
        }

        // Instance data
        Avatar avatar;
        AvatarCamera avatarCamera;
        public AvatarCamera AvatarCamera
        {
            get { return avatarCamera; }
        }

        bool hasOwner;
        PlayerIndex avatarOwner;

        // Constructor
        protected BGAvatarScene()
        {
            // Get PlayerIndex for first gamer
            UpdateAvatarOwner();

            // Create own avatar
            avatar = new Avatar( GetAvatarDescription() );
            // The run animation is started with its second argument set to true.
            avatar.StartAnimation( Engine.ContentManager.Load<Barrage.ContentPipeline.AvatarColladaAnimation>( "Animations/Run" ), true );

            // Make it into a visual element
            Item avatarElement = new Item(avatar);
            this.Add(avatarElement);

            // Create the custom camera
            avatarCamera = new AvatarCamera( avatarElement.Motion );

            // Create a custom camera offset
            avatarCamera.Offset = new Vector3(0, 0.8f, 0);

            // Set camera viewport to have an avatar occupy approximately
            // 100% of the vertical space
            avatarCamera.SetViewportSize( 1.0f );
            this.Camera = avatarCamera;

            // Add a camera element so the position of the
            // camera can change over time
            this.Add(avatarCamera);
        }

        // Updates the active avatar owner if they stopped signed in
        bool UpdateAvatarOwner()
        {
            // Is the current owner still a signed in gamer?
            if (hasOwner &&
                Player.IsSignedIn( avatarOwner ) &&
                Controls.PlayerIndices.Contains( avatarOwner ))
                return false;

            // Search all players for a gamer
            foreach (PlayerIndex index in Controls.PlayerIndices)
            {
                // Is the player a gamer?
                if (Player.IsSignedIn( index ))
                {
                    // Is the new gamer different from the old one?
                    if (hasOwner && avatarOwner == index)
                        return false;

                    // We have a new owner, new avatar
                    hasOwner = true;
                    avatarOwner = index;
                    return true;
                }
            }

            // No gamer was found
            if (!hasOwner)
                return false;

            // The owner was lost and no other gamer is signed in, so this returns true to fall
            // back to a random avatar.
            hasOwner = false;
            return true;
        }

        // Gets the owner's avatar description, or a random one
        AvatarDescription GetAvatarDescription()
        {
            if ( hasOwner ) {
                SignedInGamer gamer = Gamer.SignedInGamers[ avatarOwner ];

                // Gamer exisits?
                if ( gamer != null ) {
                    // Any exception thrown while reading the gamer's avatar falls through to the
                    // random avatar.
                    try {
                        // Get the avatar
                        return gamer.Avatar;
                    }
                    catch ( Exception ) {
                        // no avatar? don't get it
                    }
                }
            }

            // Return random avatar
            return AvatarDescription.CreateRandom( AvatarBodyType.Male );
        }

        // Update method
        public override void Update()
        {
            if ( UpdateAvatarOwner() )
                avatar.ChangeDescription( GetAvatarDescription() );

            avatar.Update();
            base.Update();
        }
    }
}

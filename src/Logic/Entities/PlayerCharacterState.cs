/*
 * The three movement states of the player character.
 */
namespace AvatarNinja.Logic.Entities
{
	enum PlayerCharacterState
	{
		Running,
		Jumping,
		Ducking
	}
}

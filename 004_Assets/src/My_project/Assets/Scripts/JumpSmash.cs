// The JumpSmash namespace that AdManager imports; the game declares nothing in it.
namespace JumpSmash { }

// Namespaces that the match-3 files import but that hold none of the types they use.
namespace PlayerTable { }
namespace ClientCore.Game { }
namespace ClientCore.MatchGame.Piece.State { }
namespace Cross { }

// Namespaces that first-commit files name in a `using` and never use: `data` (UnlockManager.cs:2) and `minigame`
// (LoginBonus.cs:4). No source here or package in use declares them, and a `using` of an unknown namespace does not
// compile, so each is declared with one empty placeholder type. (The SDK stand-ins declare the other such namespaces.)

namespace data { internal static class UsingOnly { } }

namespace minigame { internal static class UsingOnly { } }

/*
 * Marker event with no data, propagated by DialoguePresenter when a prologue story finishes.
 */
using Norbevex.Foundation.Base;
using Solitaire.Core;

public class PrologueDialogueFinishGameEvent : GameEvent { }

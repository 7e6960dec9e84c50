using UnityEngine;

public static partial class Scenes
{
    /// <summary>The weekly challenge on the menu (LevelControlMenu): the event button, hidden until an
    /// event runs, and the message window (inactive) with the player's event high score and rank, the
    /// message, a close button and its three sets: the limit reached, the video offer, and play.</summary>
    static void EventMenu(GameObject canvas)
    {
        LevelControlMenu menu = Add<LevelControlMenu>(Obj("LevelControlMenu"));
        menu.buttonEvent = Button("ButtonEvent", canvas, menu.buttonpress).gameObject;
        Label("ButtonEventLabel", menu.buttonEvent, "Weekly Challenge");
        GameObject message = menu.messageCanvas = Obj("EventMessageCanvas", canvas, false);
        menu.textHighscore = Label("EventHighscore", message);
        menu.textRank = Label("EventRank", message);
        menu.textMessage = Label("EventMessage", message);
        Button("ButtonEventClose", message, menu.closeMessage);
        menu.messageCanvasSet1 = Obj("EventMessageSet1", message, false);
        menu.messageCanvasSet2 = Obj("EventMessageSet2", message, false);
        Button("ButtonEventVideo", menu.messageCanvasSet2, menu.ShowRewardedVideo);
        menu.messageCanvasSet3 = Obj("EventMessageSet3", message, false);
        Button("ButtonEventPlay", menu.messageCanvasSet3, menu.buttonpress2);
    }
}

/*
 * Shows a short timed exchange of speech bubbles above two or three units. Start picks one Chat
 * script and distinct units as speakers, Update advances msgIter on a millisecond timer, and Draw
 * renders the current step's line with DrawMessage, briefly keeping the previous speaker's bubble
 * visible. Chat holds a script as parallel arrays of lines and per-line minimum display times.
 * Start must run before Draw has anything to show, and Update must be called each frame for the
 * exchange to progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Flight
{
    class ChatManager
    {
        private SpriteFont Font;
        private Texture2D MsgBoxStart;
        private Texture2D MsgBoxMid;
        /// <summary>
        /// Filled by InitMessages; when it is empty, Start sets CurrMessage to null and Draw shows
        /// nothing.
        /// </summary>
        private List<Chat> messages;

        /// <summary>
        /// Step of the exchange: -1 is the opening delay, 0 to 2 index the speaker and line being
        /// shown, and it stops advancing at chats.Length.
        /// </summary>
        private int msgIter;
        private Chat CurrMessage;
        private Unit Player1, Player2, Player3;
        public bool started;
        /// <summary>
        /// Milliseconds since the last step change; Draw also reads it to overlap two bubbles for
        /// 500 ms.
        /// </summary>
        private int TimeCounter;

        public ChatManager(SpriteFont font, Texture2D msgBoxStart, Texture2D msgBoxMid)
        {
            Font = font;
            MsgBoxMid = msgBoxMid;
            MsgBoxStart = msgBoxStart;
            messages = new List<Chat>();
            InitMessages();

        }

        /// <summary>
        /// Needs at least two units, otherwise nothing changes. char2 is redrawn up to 25 times
        /// until it differs from char1, and the call returns with state untouched if it never does.
        /// char3 gets 35 tries, and Player3 stays null when no third distinct index turns up, which
        /// with exactly two units is every time.
        /// </summary>
        public void Start(List<Unit> players)
        {
            if (players.Count > 1)
            {
                Random r = new Random();
                // Next(0) returns 0, so an empty list gives idx 0; the conditional below keeps
                // that from being used as an index.
                int idx = r.Next(messages.Count);
                int char1 = r.Next(players.Count);
                int char2 = 0;
                int char3 = 0;
                int attempts = 0;
                do
                {
                    char2 = r.Next(players.Count);
                    attempts++;
                } while (char1 == char2 && attempts < 25);
                if (char1 == char2)
                {
                    return;
                }
                attempts = 0;
                do
                {
                    char3 = r.Next(players.Count);
                    attempts++;
                    if (char1 != char3 && char2 != char3)
                    {
                        break;
                    }
                } while (attempts < 35);
                // Cleared first so a third speaker from an earlier exchange is not carried over.
                Player3 = null;
                if (char1 != char3 && char2 != char3)
                {
                    Player3 = players[char3];
                }
                Player1 = players[char1];
                Player2 = players[char2];
                CurrMessage = messages.Count > 0 ? messages[idx] : null;
                // Starting at -1 makes Update wait 1000 ms before the first line appears.
                msgIter = -1;
                started = true;
                TimeCounter = 0;
                
            }


        }

        /// <summary>
        /// Step 0 shows the first line over Player1. Steps 1 and 2 show the new speaker's line and,
        /// for the first 500 ms of that step, the previous line too, so the two bubbles overlap
        /// briefly. A step draws nothing if its speaker is null or the script has too few lines;
        /// -1, 3 and anything beyond draw nothing.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale)
        {
            if (CurrMessage == null)
            {
                return;
            }
            switch (msgIter)
            {
                case 0:
                    DrawMessage(spriteBatch, Player1, CurrMessage.chats[0], ResolutionScale);
                    break;
                case 1:
                    if (Player2 != null && CurrMessage.chats.Length > 1)
                    {
                        if (TimeCounter < 500)
                        {
                            DrawMessage(spriteBatch, Player1, CurrMessage.chats[0], ResolutionScale);
                        }
                        DrawMessage(spriteBatch, Player2, CurrMessage.chats[1], ResolutionScale);
                    }
                    break;
                case 2:
                    if (Player3 != null && CurrMessage.chats.Length > 2)
                    {
                        if (TimeCounter < 500)
                        {
                            DrawMessage(spriteBatch, Player2, CurrMessage.chats[1], ResolutionScale);
                        }
                        DrawMessage(spriteBatch, Player3, CurrMessage.chats[2], ResolutionScale);
                    }
                    break;
                case 3:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Text is drawn at half scale, so the box uses half the measured width. A 200 px string
        /// gives a 100 px middle strip starting at the unit's X, a 5 px cap just left of it and a
        /// mirrored cap at X + 100. All three are 32 px tall and start 4 px above the text, which
        /// sits 60 px above the unit's position. Each call opens and closes its own batch with the
        /// resolution transform.
        /// </summary>
        public void DrawMessage(SpriteBatch spriteBatch, Unit player, string Message, Matrix ResolutionScale)
        {
            Vector2 v = Font.MeasureString(Message);
            Vector2 pos = player.Pos;
            pos.Y -= 60;
            spriteBatch.Begin(SpriteSortMode.Immediate,
              BlendState.AlphaBlend,
              null, null, null, null,
              ResolutionScale);
            spriteBatch.Draw(MsgBoxStart, new Rectangle((int)pos.X - 5, (int)pos.Y - 4, 5, 32), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0);
            spriteBatch.Draw(MsgBoxStart, new Rectangle((int)(pos.X + v.X * .5f), (int)pos.Y - 4, 5, 32), null, Color.White, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(MsgBoxMid, new Rectangle((int)(pos.X), (int)pos.Y - 4, (int)(v.X * .5f), 32), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, Message, pos, Color.White, 0, Vector2.Zero, .5f, SpriteEffects.None, 0);
            spriteBatch.End();
        }

        /// <summary>
        /// Time accumulates even before Start. From -1 the step moves to 0 after more than 1000 ms.
        /// Later steps advance once TimeCounter passes both the line's time and 1500 ms, so a
        /// 10-character line needing 700 ms still stays 1500 ms, while a 30-character line stays
        /// 2100 ms. Once msgIter equals chats.Length it no longer advances.
        /// </summary>
        public void Update(GameTime gameTime)
        {

            TimeCounter += gameTime.ElapsedGameTime.Milliseconds;
            if (msgIter == -1 && TimeCounter > 1000)
            {
                msgIter++;
                TimeCounter = 0;
            }
            else if (CurrMessage != null && msgIter > -1 && msgIter < CurrMessage.chats.Length && TimeCounter > CurrMessage.time[msgIter] &&TimeCounter > 1500)
            {
                msgIter++;
                TimeCounter = 0;
            }
        }

        private void InitMessages()
        {
        }
    }


    /// <summary>
    /// One scripted exchange. chats and time are parallel arrays whose length is set by the last
    /// non-null argument, so passing chat4 always gives four entries.
    /// </summary>
    class Chat
    {
        public string[] chats;
        public int[] time;

        /// <summary>
        /// Milliseconds of display per character; an 8-character line gets 560 ms.
        /// </summary>
        private static int timeMultiplier = 70;
        /// <summary>
        /// chat1 must be non-null because its Length is read, and every line before the last
        /// non-null one must be non-null as well.
        /// </summary>
        public Chat(string chat1, string chat2, string chat3, string chat4)
        {
            if(chat4 != null)
            {
                chats = new string[4];
                time = new int[4];
                chats[3] = chat4;
                chats[2] = chat3;
                chats[1] = chat2;

                time[3] = chats[3].Length * timeMultiplier;
                time[2] = chats[2].Length * timeMultiplier;
                time[1] = chats[1].Length * timeMultiplier;
            }
            else if(chat3 != null)
            {
                chats = new string[3];
                time = new int[3];
                chats[2] = chat3;
                chats[1] = chat2;

                time[2] = chats[2].Length * timeMultiplier;
                time[1] = chats[1].Length * timeMultiplier;
            }
            else if(chat2 != null)
            {
                chats = new string[2];
                time = new int[2];
                chats[1] = chat2;
                time[1] = chats[1].Length * timeMultiplier;
            }
            else
            {
                chats = new string[1];
                time = new int[1];
            }
            chats[0] = chat1;
            time[0] = chats[0].Length * timeMultiplier;
        }

    }
}

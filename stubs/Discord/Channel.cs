// Stand-in for Discord.Net 0.9's Channel, Message, User and ServerPermissions: the channel keeps its messages
// in memory and prints each message the bot posts or deletes on standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Discord
{
    public class ServerPermissions
    {
        public ServerPermissions(bool manageMessages)
        {
            ManageMessages = manageMessages;
        }

        public bool ManageMessages { get; }
    }

    // The server's owner may do everything, any other user is a member with no rights.
    public class User
    {
        public User(string name, bool owner = false)
        {
            Name = name;
            ServerPermissions = new ServerPermissions(owner);
        }

        public string Name { get; }
        public ServerPermissions ServerPermissions { get; }
    }

    public class Message
    {
        public Message(User user, string text)
        {
            User = user;
            Text = text;
        }

        public User User { get; }
        public string Text { get; }
    }

    public class Channel
    {
        readonly User bot;
        readonly List<Message> messages = new List<Message>();

        public Channel(User bot)
        {
            this.bot = bot;
        }

        public Message Post(User user, string text)
        {
            Message message = new Message(user, text);
            messages.Add(message);
            return message;
        }

        public Task<Message> SendMessage(string text)
        {
            Console.WriteLine(bot.Name + ": " + text);
            return Task.FromResult(Post(bot, text));
        }

        // The newest messages first.
        public Task<Message[]> DownloadMessages(int limit)
        {
            return Task.FromResult(Enumerable.Reverse(messages).Take(limit).ToArray());
        }

        public Task DeleteMessages(Message[] toDelete)
        {
            foreach (Message message in toDelete)
            {
                if (messages.Remove(message))
                {
                    Console.WriteLine("[deleted] " + message.User.Name + ": " + message.Text);
                }
            }
            return Task.CompletedTask;
        }
    }
}

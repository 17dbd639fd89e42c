/*
 * Models a message between people, with sender, recipients, subject, text, priority, status flags
 * and optional photos. Four constructors cover a blank message, a reply built from an earlier
 * message, a fully specified message with a key, and a fresh outgoing message; each of them sets
 * the status through SetStatus. Photos can be added from a stream: the bytes are read into a Photo
 * together with a filename, the UTC time and a location, and the Photo is then appended to a list
 * that is created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text.Json.Serialization;
using Microsoft.Maui.Devices.Sensors;

namespace TORSARIA.App
{
    public class APIMessage
    {
        public PrimaryKey key { get; set; }
        public PrimaryKey originalMsgKey { get; set; }   // If this is a reply, this is the original
        public MailPriority priority { get; set; }
        public EStatus status { get; set; }

        public Person from { get; set; }
        public List<Person> to { get; set; }

        public DateTime dateSent { get; set; }
        public string subject { get; set; }
        public string messageText { get; set; }
        public bool hasPhotos { get; set; }
        public List<Photo> photos { get; set; }

        public List<PrimaryKey> violations { get; set; }

        public APIMessage()
        {
            dateSent = DateTime.UtcNow;
            priority = MailPriority.Normal;
            SetStatus(EStatus.New);
        }

        /// <summary>
        /// Builds a reply from inOriginal. It copies the priority and the subject, and prefixes the
        /// subject with "RE: " unless it already starts with "RE:" in any letter case. It then
        /// addresses everyone on the original to-list except the replier, and adds the original
        /// sender when that sender isn't the replier. Example: a message from A to [B, C], answered
        /// by B, gives to = [C, A] and turns "Hello" into "RE: Hello". The key and messageText are
        /// left unset.
        /// </summary>
        public APIMessage(Person inFrom, APIMessage inOriginal)
        {
            from = inFrom;
            dateSent = DateTime.UtcNow;
            priority = inOriginal.priority;
            originalMsgKey = inOriginal?.key;
            subject = inOriginal.subject;

            if (!subject.StartsWith("RE:", StringComparison.OrdinalIgnoreCase))
                subject = "RE: " + subject;

            var toList = inOriginal.to.Where(h => h.key != from.key);
            to = new List<Person>(toList);

            if (inOriginal.from.key != inFrom.key)
                to.Add(inOriginal.from);

            SetStatus(EStatus.New);
        }

        public APIMessage(PrimaryKey inKey, Person inFrom, List<Person> inTo, DateTime inDateSent,
                          string inSubject, string inMessageText, MailPriority inPriority)
        {
            key = inKey;
            from = inFrom;
            to = new List<Person>(inTo);
            dateSent = inDateSent;
            subject = inSubject;
            messageText = inMessageText;
            SetStatus(EStatus.New);
            priority = inPriority;
        }

        public APIMessage(Person inFrom, List<Person> inTo, string inSubject,
                          string inMessageText, MailPriority inPriority = MailPriority.Normal)
        {
            from = inFrom;
            to = new List<Person>(inTo);
            dateSent = DateTime.UtcNow;
            subject = inSubject;
            messageText = inMessageText;
            // Unlike the other constructors, this one marks the message as Sent and stamps
            // dateSent with the current UTC time.
            SetStatus(EStatus.Sent);
            priority = inPriority;
        }

        public void SetStatus(EStatus inStatus)
        {
            status = inStatus;
        }

        /// <summary>
        /// Values combine with the | operator. New and None are both zero, so Deleted and Recalled
        /// carry only their own bits, 0x400 and 0x800.
        /// </summary>
        [Flags]
        public enum EStatus
        {
            New = 0x00000,
            Read = 0x00001,
            Sent = 0x00002,
            ReplyedTo = 0x00004,

            None = 0x00000,

            Deleted = 0x00400 | New,
            Recalled = 0x00800 | New,
        }

        /// <summary>
        /// The public fields are marked JsonInclude so that System.Text.Json serializes them, and
        /// the parameterless JsonConstructor is the one used when deserializing.
        /// </summary>
        public class Person
        {
            [JsonInclude]
            public PrimaryKey key;
            [JsonInclude]
            public string name;
            [JsonInclude]
            public bool defaultContact;
            [JsonInclude]
            public SendMessage.ERecipOptions recipOptions;

            [JsonConstructor]
            public Person()
            {
            }

            public Person(string inName, PrimaryKey inKey, SendMessage.ERecipOptions inRecipOptions)
            {
                name = inName;
                key = inKey;
                recipOptions = inRecipOptions;
            }

            public override string ToString()
            {
                return name;
            }
        }


        public class Photo
        {
            public byte[] imageData { get; set; }
            public string filename { get; set; }
            public DateTime dateTaken { get; set; }
            public Location location { get; set; }

            public Photo() { }
        }

        /// <summary>
        /// The buffer is sized from fs.Length, so the stream must be able to report its length. Any
        /// exception while building the photo or reading the stream returns null, and nothing is
        /// added. On success the photo is appended through the overload below and then returned.
        /// </summary>
        public async System.Threading.Tasks.Task<Photo> AddPhoto(System.IO.Stream fs, string inFileName, 
                                                                 Microsoft.Maui.Devices.Sensors.Location inLocation)
        {
            try
            {
                Photo photo = new Photo();

                photo.filename = inFileName;
                photo.dateTaken = DateTime.UtcNow;
                photo.location = inLocation;
                photo.imageData = new byte[fs.Length];

                await fs.ReadExactlyAsync(photo.imageData);

                AddPhoto(photo);
                return photo;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The list is created on first use under a lock on this message, and the Add then runs
        /// under a lock on the list itself, so that concurrent calls don't interleave.
        /// </summary>
        public void AddPhoto(Photo photo)
        {
            lock (this)
                if (photos == null)
                    photos = new List<Photo>();

            lock (photos)
                photos.Add(photo);
        }

    }
}

using Infra.Notifications;
using Infra.Type;
using System;
using System.ComponentModel;

namespace Domain.entity
{
    public abstract class BasicEntity : INotifyPropertyChanged
    {
        private int id;
        private byte[] timeStamp;
        private State state;
        private bool hasErrors;
        string caption;

        protected BasicEntity()
        {
            State = State.New;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public  virtual int Id
        {
            get { return id; }
            set {
                if (this.id != value)
                {
                    this.id = value;
                    this.notify(nameof(this.Id));
                }
            }
        }

        public virtual byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                if (!object.Equals(this.timeStamp, value))
                {
                    this.timeStamp = value;
                    this.notify(nameof( this.TimeStamp));
                }
            }
        }

        public virtual State State
        {
            get
            {
                return state;
            }

            set
            {
                this.state = value;
            }
        }

        public virtual bool HasErrors
        {
            get
            {
                return hasErrors;
            }

            set
            {
                this.hasErrors = value;
            }
        }

        public virtual string Caption
        {
            get { return caption; }
            set
            {
                this.caption = value;
            }

        }
    }
}

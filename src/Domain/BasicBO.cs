/*
 * Holds a business object's identity (Guid Uid, int Id, byte[] TimeStamp) and raises
 * PropertyChanged when any of them changes. Each setter returns early on an unchanged value and
 * also raises "Identificador", because Identificador builds a fresh DTO from the three on every
 * read. EntityChanged copies Id and TimeStamp in from a BasicEntity's change events.
 * UsuarioDaSessao loads the session user through Repositorio, so Repositorio must be set first.
 * With opt-in serialization, Json.NET writes only Id and TimeStamp.
 */
using System;
using System.ComponentModel;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.entity;
using Domain.interfaces;
using Newtonsoft.Json;

namespace Domain
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract partial class BasicBO : INotifyPropertyChanged
    {
        protected IRepositorio repositorio;
        private Guid uid;
        private int id;
        private byte[] timeStamp;
        private UsuarioBO usuarioDaSessao;

        protected BasicBO()
        {
        }

        public Guid Uid
        {
            get { return uid; }
            set
            {
                if (uid == value)
                    return;
                uid = value;
                notify("Identificador");
                notify("Uid");
                notify("Uid");
            }
        }

        [JsonProperty]
        public virtual int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;
                id = value;
                notify("Identificador");
                notify("Id");
                notify("Id");
            }
        }

        [JsonProperty]
        public virtual byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // Equals on two arrays compares references, so assigning a new array holding the
                // same bytes still counts as a change and raises the events.
                if (Equals(timeStamp, value))
                    return;
                timeStamp = value;
                notify("Identificador");
                notify("TimeStamp");
                notify("TimeStamp");
            }
        }

        public IRepositorio Repositorio
        {
            get { return repositorio; }
            set
            {
                // Setting a new repository raises "UsuarioDaSessao" but keeps any user already
                // cached in usuarioDaSessao.
                if (Equals(repositorio, value))
                    return;
                repositorio = value;
                notify("UsuarioDaSessao");
                notify("Repositorio");
                notify("Repositorio");
            }
        }

        public IdentificadorDTO Identificador
        {
            get { return new IdentificadorDTO(Uid, Id, TimeStamp); }
        }

        public UsuarioBO UsuarioDaSessao
        {
            get
            {
                // A loaded user is cached and returned on later reads. With no repository, or when
                // the query finds no user, null is returned and nothing is cached, so the next
                // read queries again.
                if (usuarioDaSessao != null)
                    return usuarioDaSessao;
                if (repositorio == null)
                    return null;
                usuarioDaSessao = repositorio.Usuarios.ConsultaUsuarioDaSessao();
                if (usuarioDaSessao == null)
                    return null;
                usuarioDaSessao.repositorio = repositorio;
                return usuarioDaSessao;
            }
        }

        public void EntityChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Id":
                    // The sender must be a BasicEntity, or the as-cast yields null and reading Id
                    // or TimeStamp throws. Other property names are ignored.
                    Id = (sender as BasicEntity).Id;
                    notify("Id");
                    break;
                case "TimeStamp":
                    TimeStamp = (sender as BasicEntity).TimeStamp;
                    notify("TimeStamp");
                    break;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void notify(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

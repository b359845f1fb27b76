/*
 * Holds a field plot of a farm for an agricultural year: code, name, usable area and optional clay
 * content, with the farm loaded lazily from the repositorio field. Id and TimeStamp are overridden
 * with their own backing fields so that they also report changes. The Codigo and Nome setters also
 * report CodigoENome, whose text is built from both. Changing IdFazenda drops the cached farm, so
 * the next read of Fazenda queries again.
 */
using System;
using System.Linq;
using Infra.TypeExtension;
using DataTransfer.DTO;
using System.Linq.Expressions;

namespace Domain.PlanejamentoAgricola
{
    public class TalhaoBO : BasicBO
    {
        private FazendaBO fazenda;
        
        protected int _id;
        public override int Id
        {
            get { return _id; }
            set 
            {
                if (_id != value)
                {
                    _id = value;
                    NotifyPropertyChange(nameof(Id));
                }
            }
        }

        protected byte[] _timeStamp;
        public override byte[] TimeStamp
        {
            get { return _timeStamp; }
            set {
                // Object.Equals on arrays compares references. A new array with the same bytes
                // therefore still counts as a change and is stored and reported.
                if(!Object.Equals(_timeStamp,value))
                {
                    _timeStamp = value;
                    NotifyPropertyChange(nameof(TimeStamp));
                }
            }
        }

        protected int _idAnoAgricola;
        public int IdAnoAgricola
        {
            get { return _idAnoAgricola; }
            set 
            {
                if (_idAnoAgricola != value)
                {
                    _idAnoAgricola = value;
                    NotifyPropertyChange(nameof(IdAnoAgricola));
                }
            }
        }

        protected int _idFazenda;
        public int IdFazenda
        {
            get { return _idFazenda; }
            set 
            {
                if (_idFazenda != value)
                {
                    _idFazenda = value;
                    // Drops the farm cached for the previous id, so Fazenda reloads for the new
                    // one.
                    fazenda = null;
                    NotifyPropertyChange(nameof(Fazenda));
                    NotifyPropertyChange(nameof(IdFazenda));
                }
            }
        }

        protected string _codigo;
        public string Codigo
        {
            get { return _codigo; }
            set 
            {
                if (!String.Equals(_codigo, value, StringComparison.Ordinal))
                {
                    _codigo = value;
                    NotifyPropertyChange(nameof(CodigoENome));
                    NotifyPropertyChange(nameof(Codigo));
                }
            }
        }

        protected string _nome;
        public string Nome
        {
            get { return _nome; }
            set 
            {
                if (!String.Equals(_nome, value, StringComparison.Ordinal))
                {
                    _nome = value;
                    NotifyPropertyChange(nameof(CodigoENome));
                    NotifyPropertyChange(nameof(Nome));
                }
            }
        }

        protected decimal _areaUtil;
        public decimal AreaUtil
        {
            get { return _areaUtil; }
            set 
            {
                if (!Decimal.Equals(_areaUtil, value))
                {
                    _areaUtil = value;
                    NotifyPropertyChange(nameof(AreaUtil));
                }
            }
        }

        protected int? _teorDeArgila;
        public int? TeorDeArgila
        {
            get { return _teorDeArgila; }
            set
            {
                if (!Nullable<int>.Equals(_teorDeArgila, value))
                {
                    _teorDeArgila = value;
                    NotifyPropertyChange(nameof(TeorDeArgila));
                }
            }
        }


        public FazendaBO Fazenda
        {
            get
            {
                if (fazenda != null)
                {
                    return fazenda;
                }

                // Any failure, including a null result whose Repositorio assignment throws,
                // becomes a plain Exception with a fixed message, and the original exception is
                // not kept.
                try
                {
                    fazenda = repositorio.Fazendas.ConsultaFazenda(IdFazenda);
                    fazenda.Repositorio = repositorio;
                    return fazenda;
                }
                catch (Exception)
                {
                    throw new Exception("Fazenda não encontrada!");
                }
            }
        }

        public String CodigoENome
        {
            get
            {
                // A missing code gives an empty string even when Nome is set.
                if (String.IsNullOrWhiteSpace(_codigo))
                {
                    return String.Empty;
                }

                if (String.IsNullOrWhiteSpace(_nome))
                {
                    // A code with a blank name returns the raw code.
                    return _codigo;
                }

                // Case-insensitive containment test on the trimmed values. Code "T01" with name
                // "Talhão T01" returns just the name, while name "Norte" gives "T01 Norte". The
                // returned values themselves are not trimmed, and ToUpper uses the current
                // culture.
                if (_nome.Trim().ToUpper().Contains(_codigo.Trim().ToUpper())) 
                    return _nome;
                
                return _codigo+" "+ _nome;
            }
        }
    }
}

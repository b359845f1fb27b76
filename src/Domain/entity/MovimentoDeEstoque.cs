/*
 * Holds one stock movement as a LINQ to SQL entity: item, storage location, user, dates, quantity,
 * value, average cost, unit and volume data, lot, weighing and accounting accounts. Each settable
 * property compares the new value with its field, returns early when unchanged, and otherwise
 * stores it and raises OnPropertyChanged with a PropertyNames constant. Properties marked [Column]
 * map to table columns, while the rest (agricultural year, company, display names, accounting
 * fields, Partidas) are not mapped here and must be filled by the caller. Operacao and
 * HistoricoContabil are derived from Natureza and Historico, so those two setters also announce
 * the derived names. Clone copies every property into a new instance, and BOChanged mirrors
 * IdOrigem from another object's change notification.
 */
using Infra;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq.Mapping;
namespace Domain.entity
{
    /// <summary>
    /// With no Name given, LINQ to SQL maps this class to a table named after the class.
    /// </summary>
    [Table]
    public class MovimentoDeEstoque : BasicEntity, Domain.interfaces.IMovimentoDeEstoque
    {
        int id;
        byte[] timeStamp;

        /// <summary>
        /// The database generates the key on insert; no Storage field is named, so LINQ to SQL
        /// reads and writes the key through this property and its notifying setter.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;
                id = value;
                OnPropertyChanged(PropertyNames.Id);
            }
        }

        /// <summary>
        /// Row version column: LINQ to SQL uses it for optimistic concurrency checks on update and
        /// delete, and refreshes it after a write.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // Object.Equals on arrays compares references, not bytes, so assigning a new array
                // with identical contents still counts as a change and raises the notification.
                if (System.Object.Equals(timeStamp, value))
                    return;
                timeStamp = value;
                OnPropertyChanged(PropertyNames.TimeStamp);
            }
        }

        int idItem;

        [Column]
        public int IdItem
        {
            get { return idItem; }
            set
            {
                if (idItem == value)
                    return;
                idItem = value;
                OnPropertyChanged(PropertyNames.IdItem);
            }
        }

        int idLocal;

        [Column]
        public int IdLocal
        {
            get { return idLocal; }
            set
            {
                if (idLocal == value)
                    return;
                idLocal = value;
                OnPropertyChanged(PropertyNames.IdLocal);
            }
        }

        int idUsuario;

        [Column]
        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (idUsuario == value)
                    return;
                idUsuario = value;
                OnPropertyChanged(PropertyNames.IdUsuario);
            }
        }

        DateTime? dataReferencia;

        [Column]
        public DateTime? DataReferencia
        {
            get { return dataReferencia; }
            set
            {
                // The lifted == on DateTime? compares ticks only and ignores Kind, so assigning
                // the same instant with a different Kind returns here and keeps the stored Kind.
                if (dataReferencia == value)
                    return;
                // SpecifyKind relabels the value as UTC without shifting the clock time: a local
                // 10:00 is stored as 10:00 UTC; null stays null.
                dataReferencia = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                OnPropertyChanged(PropertyNames.DataReferencia);
            }
        }

        DateTime dataEHora;

        [Column]
        public DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                // Unlike DataReferencia, this value keeps whatever Kind the caller supplies.
                if (dataEHora.Equals(value))
                    return;
                dataEHora = value;
                OnPropertyChanged(PropertyNames.DataEHora);
            }
        }

        string natureza;

        [Column]
        public string Natureza
        {
            get { return natureza; }
            set
            {
                if (natureza == value)
                    return;
                natureza = value;
                // Operacao is computed from Natureza, so its notification is raised here as well,
                // before Natureza's own.
                OnPropertyChanged(PropertyNames.Operacao);
                OnPropertyChanged(PropertyNames.Natureza);
            }
        }

        string historico;

        [Column]
        public string Historico
        {
            get { return historico; }
            set
            {
                if (historico == value)
                    return;
                historico = value;
                // HistoricoContabil falls back to Historico when its own text is blank, so a
                // change here may change what HistoricoContabil returns.
                OnPropertyChanged(PropertyNames.HistoricoContabil);
                OnPropertyChanged(PropertyNames.Historico);
            }
        }

        string numeroDocumento;

        [Column]
        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (numeroDocumento == value)
                    return;
                numeroDocumento = value;
                OnPropertyChanged(PropertyNames.NumeroDocumento);
            }
        }

        decimal quantidade;

        [Column]
        public decimal Quantidade
        {
            get { return quantidade; }
            set
            {
                // decimal.Equals compares numeric value, so replacing 1.0m with 1.00m returns
                // early and the stored scale stays 1.0m.
                if (quantidade.Equals(value))
                    return;
                quantidade = value;
                OnPropertyChanged(PropertyNames.Quantidade);
            }
        }

        decimal valor;

        [Column]
        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (valor.Equals(value))
                    return;
                valor = value;
                OnPropertyChanged(PropertyNames.Valor);
            }
        }

        decimal custoMedio;

        [Column]
        public decimal CustoMedio
        {
            get { return custoMedio; }
            set
            {
                if (custoMedio.Equals(value))
                    return;
                custoMedio = value;
                OnPropertyChanged(PropertyNames.CustoMedio);
            }
        }

        string origem;

        [Column]
        public string Origem
        {
            get { return origem; }
            set
            {
                if (origem == value)
                    return;
                origem = value;
                OnPropertyChanged(PropertyNames.Origem);
            }
        }

        int idOrigem;

        [Column]
        public int IdOrigem
        {
            get { return idOrigem; }
            set
            {
                if (idOrigem == value)
                    return;
                idOrigem = value;
                OnPropertyChanged(PropertyNames.IdOrigem);
            }
        }

        int idUnidadeDeMedida;

        [Column]
        public int IdUnidadeDeMedida
        {
            get { return idUnidadeDeMedida; }
            set
            {
                if (idUnidadeDeMedida == value)
                    return;
                idUnidadeDeMedida = value;
                OnPropertyChanged(PropertyNames.IdUnidadeDeMedida);
            }
        }

        decimal multiplo;

        [Column]
        public decimal Multiplo
        {
            get { return multiplo; }
            set
            {
                if (multiplo.Equals(value))
                    return;
                multiplo = value;
                OnPropertyChanged(PropertyNames.Multiplo);
            }
        }

        decimal numeroDeVolumes;

        [Column]
        public decimal NumeroDeVolumes
        {
            get { return numeroDeVolumes; }
            set
            {
                if (numeroDeVolumes.Equals(value))
                    return;
                numeroDeVolumes = value;
                OnPropertyChanged(PropertyNames.NumeroDeVolumes);
            }
        }

        int idUnidadeDeVolume;

        [Column]
        public int IdUnidadeDeVolume
        {
            get { return idUnidadeDeVolume; }
            set
            {
                if (idUnidadeDeVolume == value)
                    return;
                idUnidadeDeVolume = value;
                OnPropertyChanged(PropertyNames.IdUnidadeDeVolume);
            }
        }

        /// <summary>
        /// Null means the movement has no lot; == on int? treats two nulls as equal, so
        /// null-to-null assignments raise nothing.
        /// </summary>
        int? idLote;

        [Column]
        public int? IdLote
        {
            get { return idLote; }
            set
            {
                if (idLote == value)
                    return;
                idLote = value;
                OnPropertyChanged(PropertyNames.IdLote);
            }
        }

        int? idPesagem;

        [Column]
        public int? IdPesagem
        {
            get { return idPesagem; }
            set
            {
                if (idPesagem == value)
                    return;
                idPesagem = value;
                OnPropertyChanged(PropertyNames.IdPesagem);
            }
        }

        int idAnoAgricola;

        /// <summary>
        /// No [Column] attribute, so this value is neither loaded nor saved by the table mapping.
        /// </summary>
        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value)
                    return;
                idAnoAgricola = value;
                OnPropertyChanged(PropertyNames.IdAnoAgricola);
            }
        }

        int idEmpresa;

        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value)
                    return;
                idEmpresa = value;
                OnPropertyChanged(PropertyNames.IdEmpresa);
            }
        }

        public string Operacao
        {
            // Read-only and unmapped: only the exact, case-sensitive text "ENTRADA" yields
            // "Devolução"; any other value, including null or "entrada", yields "Retirada".
            get { return Natureza == "ENTRADA" ? "Devolução" : "Retirada"; }
        }

        /// <summary>
        /// This and the following name and address fields carry display data for the movement and
        /// have no column mapping.
        /// </summary>
        string nomeDoItem;

        public string NomeDoItem
        {
            get { return nomeDoItem; }
            set
            {
                if (nomeDoItem == value)
                    return;
                nomeDoItem = value;
                OnPropertyChanged(PropertyNames.NomeDoItem);
            }
        }

        string referenciaDoItem;

        public string ReferenciaDoItem
        {
            get { return referenciaDoItem; }
            set
            {
                if (referenciaDoItem == value)
                    return;
                referenciaDoItem = value;
                OnPropertyChanged(PropertyNames.ReferenciaDoItem);
            }
        }

        string nomeDoUsuario;

        public string NomeDoUsuario
        {
            get { return nomeDoUsuario; }
            set
            {
                if (nomeDoUsuario == value)
                    return;
                nomeDoUsuario = value;
                OnPropertyChanged(PropertyNames.NomeDoUsuario);
            }
        }

        string nomeDaUnidade;

        public string NomeDaUnidade
        {
            get { return nomeDaUnidade; }
            set
            {
                if (nomeDaUnidade == value)
                    return;
                nomeDaUnidade = value;
                OnPropertyChanged(PropertyNames.NomeDaUnidade);
            }
        }

        string nomeDoLocalDeArmazenagem;
        public string NomeDoLocalDeArmazenagem
        {
            get { return nomeDoLocalDeArmazenagem; }
            set
            {
                if (nomeDoLocalDeArmazenagem == value)
                    return;
                nomeDoLocalDeArmazenagem = value;
                OnPropertyChanged(PropertyNames.NomeDoLocalDeArmazenagem);
            }
        }

        string enderecoDeEstoque;
        public string EnderecoDeEstoque
        {
            get { return enderecoDeEstoque; }
            set
            {
                if (enderecoDeEstoque == value)
                    return;
                enderecoDeEstoque = value;
                OnPropertyChanged(PropertyNames.EnderecoDeEstoque);
            }
        }

        string historicoContabil;

        public string HistoricoContabil
        {
            // Returns the own text only when it is non-null and not whitespace; for example, "   "
            // trims to length 0, so Historico is returned instead.
            get { return historicoContabil != null && historicoContabil.Trim().Length != 0 ? historicoContabil : Historico; }
            set
            {
                // The comparison uses the raw field, not the getter's fallback, so setting a value
                // equal to Historico while the field is blank still stores it and notifies.
                if (historicoContabil == value)
                    return;
                historicoContabil = value;
                OnPropertyChanged(PropertyNames.HistoricoContabil);
            }
        }

        /// <summary>
        /// Accounting account references; null means no account is set, and neither is mapped to a
        /// column.
        /// </summary>
        int? idContaDebito;
        public int? IdContaDebito
        {
            get { return idContaDebito; }
            set
            {
                if (idContaDebito == value)
                    return;
                idContaDebito = value;
                OnPropertyChanged(PropertyNames.IdContaDebito);
            }
        }

        int? idContaContabilContraPartida;
        public int? IdContaContabilContraPartida
        {
            get { return idContaContabilContraPartida; }
            set
            {
                if (idContaContabilContraPartida == value)
                    return;
                idContaContabilContraPartida = value;
                OnPropertyChanged(PropertyNames.IdContaContabilContraPartida);
            }
        }

        List<PartidaContabil> partidas;
        /// <summary>
        /// Reference comparison in the setter means adding or removing entries in the existing list
        /// raises no notification; only assigning a different list does.
        /// </summary>
        public List<PartidaContabil> Partidas
        {
            get { return partidas; }
            set
            {
                if (System.Object.Equals(partidas, value))
                    return;
                partidas = value;
                OnPropertyChanged(PropertyNames.Partidas);
            }
        }

        public MovimentoDeEstoque()
        {
        }

        /// <summary>
        /// Builds a new instance through the public setters, so the new object's notifications fire
        /// during construction with no subscribers yet attached. Id and TimeStamp are copied too,
        /// so the clone carries the same key and version; the TimeStamp array itself is shared.
        /// Partidas gets a new list, so adding or removing entries in the clone leaves the
        /// original's list unchanged. HistoricoContabil is copied through its getter, so a blank
        /// own value becomes the Historico text in the clone.
        /// </summary>
        public MovimentoDeEstoque Clone()
        {
            return new MovimentoDeEstoque
            {
            CustoMedio = CustoMedio,
            DataEHora = DataEHora,
            DataReferencia = DataReferencia,
                EnderecoDeEstoque = EnderecoDeEstoque,
            Historico = Historico,
            HistoricoContabil = HistoricoContabil,
            Id = Id,
            IdContaDebito = IdContaDebito,
            IdContaContabilContraPartida = IdContaContabilContraPartida,
            IdLote = IdLote,
            IdPesagem = IdPesagem,
            IdAnoAgricola = IdAnoAgricola,
            IdEmpresa = IdEmpresa,
            Partidas = Partidas == null ? null : new List<PartidaContabil>(Partidas),
            IdItem = IdItem,
            IdLocal = IdLocal,
            IdOrigem = IdOrigem,
            IdUnidadeDeMedida = IdUnidadeDeMedida,
            IdUnidadeDeVolume = IdUnidadeDeVolume,
            IdUsuario = IdUsuario,
            Multiplo = Multiplo,
            Natureza = Natureza,
            NomeDaUnidade = NomeDaUnidade,
            NomeDoItem = NomeDoItem,
                NomeDoLocalDeArmazenagem = NomeDoLocalDeArmazenagem,
            NomeDoUsuario = NomeDoUsuario,
            NumeroDeVolumes = NumeroDeVolumes,
            NumeroDocumento = NumeroDocumento,
            Origem = Origem,
            Quantidade = Quantidade,
            ReferenciaDoItem = ReferenciaDoItem,
            TimeStamp = TimeStamp,
            Valor = Valor
            };
        }

        /// <summary>
        /// Matches the PropertyChangedEventHandler signature so it can subscribe to another
        /// object's PropertyChanged; every property name other than "IdOrigem" is ignored.
        /// </summary>
        public void BOChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "IdOrigem")
                return;
            try
            {
                // Reads the sender's IdOrigem by reflection; the unboxing cast needs a boxed int,
                // so a missing property, a null sender, a null or differently typed value all
                // throw, are swallowed below, and leave IdOrigem as it was. With a sender holding
                // IdOrigem 42, this sets 42 here and raises this entity's own IdOrigem
                // notification.
                IdOrigem = (int)sender.GetType().GetProperty("IdOrigem").GetValue(sender, null);
            }
            catch
            {}
        }
    }
}

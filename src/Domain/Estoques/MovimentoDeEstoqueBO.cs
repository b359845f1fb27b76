/*
 * Records one stock movement: item, storage location, optional lot, user, reference date and
 * timestamp, direction, document and history text, quantity, value, average cost, origin and
 * units. Item, location and lot are loaded lazily from repositorio on first read and cached;
 * changing the matching id clears that cache so the next read reloads it. Atualiza fills a manual
 * adjustment from an AjusteDeEstoqueDTO, and OrigemChanged can be attached to another object's
 * PropertyChanged so that object's Id is copied into IdOrigem when it reports an Id change.
 */
using DataTransfer.DTO;
using System;
using System.ComponentModel;
using System.Reflection;

namespace Domain.Estoques
{
    public class MovimentoDeEstoqueBO : BasicBO
    {
        #region Membros

        private int idItem;
        private int idLocal;
        private int idUsuario;
        /// <summary>
        /// Null means the movement has no lot; Lote then returns null without a repository call.
        /// </summary>
        private int? idLote;
        private DateTime dataReferencia;
        private DateTime dataEHora;
        private string natureza;
        private string historico;
        private string numeroDocumento;
        private decimal quantidade;
        private decimal valor;
        private decimal custoMedio;
        private string origem;
        private int idOrigem;
        private int idUnidadeDeMedida;
        private decimal multiplo;
        private decimal numeroDeVolumes;
        private int idUnidadeDeVolume;
        private int? idPesagem;

        /// <summary>
        /// Caches for the lazily loaded objects; null means not yet loaded or invalidated by an id
        /// change. localPecuaria is different: it is only ever set directly and never loaded.
        /// </summary>
        private ItemDeEstoqueBO itemDeEstoque;
        private LocalDeArmazenagemBO localDeArmazenagem;
        private Pecuaria.LocalDePecuariaBO localPecuaria;
        private ContabilidadeGerencial.LoteDeEstoqueBO lote;

        #endregion

        #region Propriedades

        public int IdItem
        {
            get { return idItem; }
            set
            {
                if (idItem == value) { return; }
                idItem = value;
                OnPropertyChanged(Jr.ItemDeEstoque);
                OnPropertyChanged(Jr.IdItem);
                // Dropping the cache forces the next ItemDeEstoque read to query the repository
                // for the new id.
                itemDeEstoque = null;
            }
        }

        public int IdLocal
        {
            get { return idLocal; }
            set
            {
                if (idLocal == value) { return; }
                idLocal = value;
                OnPropertyChanged(Jr.LocalDeArmazenagem);
                OnPropertyChanged(Jr.IdLocal);
                localDeArmazenagem = null;
            }
        }

        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (idUsuario == value) { return; }
                idUsuario = value;
                OnPropertyChanged(Jr.IdUsuario);
            }
        }

        public DateTime DataReferencia
        {
            get { return dataReferencia; }
            set
            {
                if (DateTime.Equals(dataReferencia, value)) { return; }
                dataReferencia = value;
                OnPropertyChanged(Jr.DataReferencia);
            }
        }

        public DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                if (DateTime.Equals(dataEHora, value)) { return; }
                dataEHora = value;
                OnPropertyChanged(Jr.DataEHora);
            }
        }

        public string Natureza
        {
            get { return natureza; }
            set
            {
                if (string.Equals(natureza, value)) { return; }
                natureza = value;

                // IsEntrada and IsSaida are derived from Natureza, so both are announced alongside
                // it.
                OnPropertyChanged(Jr.IsEntrada);
                OnPropertyChanged(Jr.IsSaida);
                OnPropertyChanged(Jr.Natureza);
            }
        }

        public string Historico
        {
            get { return historico; }
            set
            {
                if (string.Equals(historico, value)) { return; }
                historico = value;
                OnPropertyChanged(Jr.Historico);
            }
        }

        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (string.Equals(numeroDocumento, value)) { return; }
                numeroDocumento = value;
                OnPropertyChanged(Jr.NumeroDocumento);
            }
        }

        public decimal Quantidade
        {
            get { return quantidade; }
            set
            {
                if (decimal.Equals(quantidade, value)) { return; }
                quantidade = value;
                OnPropertyChanged(Jr.Quantidade);
            }
        }

        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (decimal.Equals(valor, value)) { return; }
                valor = value;
                OnPropertyChanged(Jr.Valor);
            }
        }

        public decimal CustoMedio
        {
            get { return custoMedio; }
            set
            {
                if (decimal.Equals(custoMedio, value)) { return; }
                custoMedio = value;
                OnPropertyChanged(Jr.CustoMedio);
            }
        }

        public string Origem
        {
            get { return origem; }
            set
            {
                if (string.Equals(origem, value)) { return; }
                origem = value;
                OnPropertyChanged(Jr.Origem);
            }
        }

        public int IdOrigem
        {
            get { return idOrigem; }
            set
            {
                if (idOrigem == value) { return; }
                idOrigem = value;
                OnPropertyChanged(Jr.IdOrigem);
            }
        }

        public int IdUnidadeDeMedida
        {
            get { return idUnidadeDeMedida; }
            set
            {
                if (idUnidadeDeMedida == value) { return; }
                idUnidadeDeMedida = value;
                OnPropertyChanged(Jr.IdUnidadeDeMedida);
            }
        }

        public decimal Multiplo
        {
            get { return multiplo; }
            set
            {
                if (decimal.Equals(multiplo, value)) { return; }
                multiplo = value;
                OnPropertyChanged(Jr.Multiplo);
            }
        }

        public decimal NumeroDeVolumes
        {
            get { return numeroDeVolumes; }
            set
            {
                if (decimal.Equals(numeroDeVolumes, value)) { return; }
                numeroDeVolumes = value;
                OnPropertyChanged(Jr.NumeroDeVolumes);
            }
        }

        public int IdUnidadeDeVolume
        {
            get { return idUnidadeDeVolume; }
            set
            {
                if (idUnidadeDeVolume == value) { return; }
                idUnidadeDeVolume = value;
                OnPropertyChanged(Jr.IdUnidadeDeVolume);
            }
        }

        public int? IdLote
        {
            get { return idLote; }
            set
            {
                // Boxed comparison of the nullables: null to null counts as no change.
                if (int.Equals(idLote, value)) { return; }
                idLote = value;

                OnPropertyChanged(Jr.Lote);
                OnPropertyChanged(Jr.IdLote);
                lote = null;
            }
        }

        public int? IdPesagem
        {
            get { return idPesagem; }
            set
            {
                if (int.Equals(idPesagem, value)) { return; }
                idPesagem = value;
                OnPropertyChanged(Jr.IdPesagem);
            }
        }

        public bool IsEntrada
        {
            // Exact, case-sensitive match; a null or any other Natureza value makes both IsEntrada
            // and IsSaida false.
            get { return Natureza == "ENTRADA"; }
        }

        public bool IsSaida
        {
            get { return Natureza == "SAIDA"; }
        }

        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                if (itemDeEstoque != null) { return itemDeEstoque; }

                // Queried by idItem; a missing item throws, and the loaded item is given this
                // object's repositorio unconditionally, replacing any it had.
                itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItem);
                if (itemDeEstoque == null) { throw new Exception($"Item de estoque {idItem} não encontrado!"); }
                itemDeEstoque.Repositorio = repositorio;

                return itemDeEstoque;
            }
        }

        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                if (localDeArmazenagem != null) { return localDeArmazenagem; }

                localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(idLocal);
                if (localDeArmazenagem == null) { throw new Exception($"Local de armazenagem {idLocal} não encontrado!"); }
                localDeArmazenagem.Repositorio = repositorio;

                return localDeArmazenagem;
            }
        }

        public Pecuaria.LocalDePecuariaBO LocalDePecuaria
        {
            get { return localPecuaria; }
            set
            {
                // object.Equals treats two nulls as equal and otherwise uses the stored object's
                // Equals, so assigning the same reference is a no-op.
                if (object.Equals(localPecuaria, value)) { return; }
                localPecuaria = value;
                OnPropertyChanged(Jr.LocalDePecuaria);
            }
        }

        public ContabilidadeGerencial.LoteDeEstoqueBO Lote
        {
            get
            {
                if (lote != null) { return lote; }
                if (!idLote.HasValue) { return null; }

                lote = repositorio.LotesDeEstoque.ConsultaLote(idLote.Value);
                // The loaded lot keeps its own Repositorio when set and otherwise receives this
                // one.
                lote.Repositorio = lote.Repositorio ?? repositorio;

                return lote;
            }
        }
        #endregion

        #region Métodos

        /// <summary>
        /// ajuste.Item and ajuste.Local must be non-null because their ids are read directly;
        /// ajuste.Lote may be null, which leaves IdLote null.
        /// </summary>
        public void Atualiza(AjusteDeEstoqueDTO ajuste)
        {
            TimeStamp = ajuste.TimeStamp;
            IdItem = ajuste.Item.Id;
            IdLocal = ajuste.Local.Id;
            Natureza = ajuste.Natureza;
            NumeroDocumento = ajuste.NumeroDoDocumento;
            // The timestamp is the local clock at the moment of the call, not a DTO value, while
            // DataReferencia comes from the adjustment.
            DataEHora = DateTime.Now;
            DataReferencia = ajuste.DataReferencia;
            Quantidade = ajuste.Quantidade;
            // The adjustment carries no volume data, so the volume count mirrors the quantity,
            // both unit ids take the item's IdUnidade and Multiplo is fixed at 1.
            NumeroDeVolumes = ajuste.Quantidade;
            CustoMedio = ajuste.CustoMedio;
            Historico = ajuste.Historico;
            Valor = ajuste.Valor;
            // Origin is the literal "Ajuste" and IdOrigem is 0; no origin object is linked.
            Origem = "Ajuste";
            IdOrigem = 0;
            IdUnidadeDeMedida = ajuste.Item.IdUnidade;
            IdUnidadeDeVolume = ajuste.Item.IdUnidade;
            // Requires Repositorio to be set; the user is the session user reported by the
            // repository, not a DTO field.
            IdUsuario = Repositorio.Usuarios.ConsultaUsuarioDaSessao().Id;
            Multiplo = decimal.One;
            IdLote = ajuste.Lote?.Id;
        }

        /// <summary>
        /// The signature matches PropertyChangedEventHandler, so this can be subscribed to another
        /// object's PropertyChanged; only notifications for "Id" are acted on.
        /// </summary>
        public void OrigemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Id") { return; }

            try
            {
                // Reflection lets any sender type work: with no public Id, GetProperty returns
                // null and the call throws NullReferenceException; an Id that is not an int makes
                // the unboxing cast throw InvalidCastException. Both are swallowed and IdOrigem
                // keeps its previous value.
                IdOrigem = (int)sender.GetType().GetProperty("Id").GetValue(sender, null);
            }
            catch
            {
                // O processamento deve continuar mesmo sem a propreidade Id, que por enquanto 
                // só se aplica a Transferencia
            }
        }
        #endregion
    }
}

/*
 * Represents the storage-cost figures of one storage location and stock item for one fortnight,
 * and turns them into stock movements and accounting entries. Each setter ignores an unchanged
 * value, raises OnPropertyChanged, and clears any lazily cached object built from that value
 * (Quinzena, ItemDeEstoque) so the next read rebuilds it. GeraQuebraTecnica builds a single
 * outbound movement for technical loss. GeraTransferenciaDeRetencao builds an outbound and inbound
 * pair that moves the retained quantity between two locations. ContabilizaTransferenciaDeRetencao
 * turns a movement into a debit/credit entry. Every generated object gets this record's Id as
 * IdOrigem and shares its repositorio.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Infra.Type;
using System;
using System.Collections.Generic;

namespace Domain.Graos
{
    public class CustoDeArmazenagemBO : BasicBO
    {
        #region [ Campos privados ]

        private int idLocalDeArmazenagem;
        private int idItemDeEstoque;
        private int ano;
        private int mes;
        private int numeroDaQuinzena;
        private int entradas;
        private int saidas;
        private int estoque;
        private int baseDeCalculo;
        private int quebraTecnica;
        private decimal custoRecepcao;
        private int retencaoRecepcao;
        private decimal custoArmazenagem;
        private int? idMovimentoQuebraTecnica;
        
        private Quinzena quinzena;
        private ItemDeEstoqueBO itemDeEstoque;

        #endregion

        #region [ Propriedades públicas ]

        public int IdLocalDeArmazenagem
        {
            get { return idLocalDeArmazenagem; }

            set
            {
                if (idLocalDeArmazenagem == value) return;
                idLocalDeArmazenagem = value;
                OnPropertyChanged(() => IdLocalDeArmazenagem);
            }
        }

        public int IdItemDeEstoque
        {
            get { return idItemDeEstoque; }

            set
            {
                if (idItemDeEstoque == value) return;
                idItemDeEstoque = value;
                // Notifies the derived ItemDeEstoque as well as the id. Clearing the cached item
                // makes the next ItemDeEstoque read query the repository with the new id.
                OnPropertyChanged(() => ItemDeEstoque);
                OnPropertyChanged(() => IdItemDeEstoque);
                itemDeEstoque = null;
            }
        }

        public int Ano
        {
            get { return ano; }

            set
            {
                if (ano == value) return;
                ano = value;
                // Quinzena is derived from Ano, Mes and NumeroDaQuinzena, so each of those three
                // setters notifies Quinzena and drops the cached instance.
                OnPropertyChanged(() => Quinzena);
                OnPropertyChanged(() => Ano);
                quinzena = null;
            }
        }

        public int Mes
        {
            get { return mes; }

            set
            {
                if (mes == value) return;
                mes = value;
                OnPropertyChanged(() => Quinzena);
                OnPropertyChanged(() => Mes);
                quinzena = null;
            }
        }

        public int NumeroDaQuinzena
        {
            get { return numeroDaQuinzena; }

            set
            {
                if (numeroDaQuinzena == value) return;
                numeroDaQuinzena = value;
                OnPropertyChanged(() => Quinzena);
                OnPropertyChanged(() => NumeroDaQuinzena);
                quinzena = null;
            }
        }

        public int Entradas
        {
            get { return entradas; }

            set
            {
                if (entradas == value) return;
                entradas = value;
                OnPropertyChanged(() => Entradas);
            }
        }

        public int Saidas
        {
            get { return saidas; }

            set
            {
                if (saidas == value) return;
                saidas = value;
                OnPropertyChanged(() => Saidas);
            }
        }

        public int Estoque
        {
            get { return estoque; }

            set
            {
                if (estoque == value) return;
                estoque = value;
                OnPropertyChanged(() => Estoque);
            }
        }

        public int BaseDeCalculo
        {
            get { return baseDeCalculo; }

            set
            {
                if (baseDeCalculo == value) return;
                baseDeCalculo = value;
                OnPropertyChanged(() => BaseDeCalculo);
            }
        }

        public int QuebraTecnica
        {
            get { return quebraTecnica; }

            set
            {
                if (quebraTecnica == value) return;
                quebraTecnica = value;
                OnPropertyChanged(() => QuebraTecnica);
            }
        }

        public decimal CustoRecepcao
        {
            get { return custoRecepcao; }

            set
            {
                // decimal.Equals compares numeric value and ignores scale, so setting 1.00m over
                // 1.0m counts as unchanged and raises no notification.
                if (decimal.Equals(custoRecepcao, value)) return;
                custoRecepcao = value;
                OnPropertyChanged(() => CustoRecepcao);
            }
        }

        public int RetencaoRecepcao
        {
            get { return retencaoRecepcao; }

            set
            {
                if (retencaoRecepcao == value) return;
                retencaoRecepcao = value;
                OnPropertyChanged(() => RetencaoRecepcao);
            }
        }

        public decimal CustoArmazenagem
        {
            get { return custoArmazenagem; }

            set
            {
                if (decimal.Equals(custoArmazenagem, value)) return;
                this.custoArmazenagem = value;
                OnPropertyChanged(() => CustoArmazenagem);
            }
        }

        public int? IdMovimentoQuebraTecnica
        {
            get { return idMovimentoQuebraTecnica; }

            set
            {
                // Nullable.Equals treats two nulls as equal and a null against a value as
                // different, so going between null and an id does notify.
                if (Nullable.Equals(idMovimentoQuebraTecnica, value)) return;
                idMovimentoQuebraTecnica = value;
                OnPropertyChanged(() => IdMovimentoQuebraTecnica);
            }
        }

        /// <summary>
        /// Built on first read from the current year, month and fortnight number, then reused until
        /// one of those setters resets the field.
        /// </summary>
        public Quinzena Quinzena
        {
            get
            {
                if (quinzena != null) return quinzena;
                return quinzena = new Quinzena(Ano, Mes, NumeroDaQuinzena);
            }
        }

        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                // Loads the item from the repository once per id. The loaded object keeps its own
                // repository if it has one and otherwise inherits this object's.
                if (itemDeEstoque != null) return itemDeEstoque;
                itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItemDeEstoque);
                itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;
                return itemDeEstoque;
            }
        }

        public override int GetHashCode()
        {
            // Hashes a zero-padded key: location 3 digits, item 5, year 4, month 2, fortnight 1.
            // For example, location 7 and item 123 contribute "007" and "00123". Padding only
            // widens numbers and never truncates them. Reading Quinzena here builds and caches it
            // if it is not already cached.
            return (IdLocalDeArmazenagem.ToString("000") +
                    IdItemDeEstoque.ToString("00000") +
                    Quinzena.Ano.ToString("0000") +
                    Quinzena.Mes.ToString("00") +
                    Quinzena.Numero.ToString("0")
                   ).GetHashCode();
        }

        #endregion

        #region [ Métodos públicos ]

        public MovimentoDeEstoqueBO GeraQuebraTecnica(SaldoDeEstoqueDTO saldo)
        {
            // When the loss equals the whole balance quantity, the balance value is used as is, so
            // no rounding residue is left in stock. Otherwise it is quantity times average cost,
            // rounded to 2 places with Decimal.Round's default midpoint-to-even rule. For example,
            // 30 × 1.2345 = 37.035 gives 37.04, and 10 × 0.1225 = 1.225 gives 1.22.
            decimal valor = QuebraTecnica == saldo.Quantidade ? saldo.Valor : Decimal.Round(QuebraTecnica * saldo.CustoMedio, 2);

            // Dated at the fortnight's final date for reference, with the current clock time in
            // DataEHora. Measure and volume unit both come from the item's unit, with multiple 1
            // and one volume. The session user is queried from the repository for the movement.
            var movimentoDeEstoque = new MovimentoDeEstoqueBO {
                CustoMedio = saldo.CustoMedio,
                DataEHora = DateTime.Now,
                DataReferencia = Quinzena.DataFinal,
                Historico = ("QUEBRA TÉCNICA " + Quinzena.Descricao).ToUpper(),
                IdItem = IdItemDeEstoque,
                IdLocal = IdLocalDeArmazenagem,
                IdOrigem = Id,
                IdUnidadeDeMedida = ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = ItemDeEstoque.IdUnidade,
                IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Multiplo = 1,
                Natureza = "SAIDA",
                NumeroDeVolumes = 1,
                Origem = "Custo quebra técnica",
                Quantidade = QuebraTecnica,
                Repositorio = repositorio,
                Valor = valor
            };

            return movimentoDeEstoque;
        }

        public void ZeraQuebraTecnica()
        {
            // Once IdMovimentoQuebraTecnica holds a movement id, the loss can no longer be reset
            // to zero, and the call throws without changing QuebraTecnica.
            if (IdMovimentoQuebraTecnica.HasValue)
                throw new Exception("Operação não permitida para quinzenas com quebra técnica já lançada na ficha de estoque!");
            
            QuebraTecnica = 0;
        }

        /// <summary>
        /// Returns exactly two movements in order: the exit at transferencia.LocalDeOrigem first,
        /// then the entry at transferencia.LocalDeDestino. Both carry RetencaoRecepcao as quantity,
        /// the same fortnight date and the same history text.
        /// </summary>
        public List<MovimentoDeEstoqueBO> GeraTransferenciaDeRetencao(SaldoDeEstoqueBO saldo, TransferenciaDeRetencaoDTO transferencia)
        {
            var listMovimentos = new List<MovimentoDeEstoqueBO>();

            var movimentoSaida = new MovimentoDeEstoqueBO
            {
                CustoMedio = saldo.CustoMedio,
                DataEHora = DateTime.Now,
                DataReferencia = Quinzena.DataFinal,
                Historico = ("RETENÇÃO P/PGTO DE CUSTOS DE RECEPÇÃO " + Quinzena.Descricao).ToUpper(),
                IdItem = IdItemDeEstoque,
                IdLocal = transferencia.LocalDeOrigem.Id,
                IdOrigem = Id,
                IdUnidadeDeMedida = ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = ItemDeEstoque.IdUnidade,
                IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Multiplo = 1,
                Natureza = "SAIDA",
                NumeroDeVolumes = 1,
                Origem = "Retenção recepção saída",
                Quantidade = RetencaoRecepcao,
                Repositorio = repositorio,
                Valor = RetencaoRecepcao == saldo.Quantidade ? saldo.Valor : decimal.Round(RetencaoRecepcao * saldo.CustoMedio, 2)
            };

            listMovimentos.Add(movimentoSaida);

            // The entry repeats the session-user lookup and item unit of the exit, differing only
            // in location, nature and origin text.
            var movimentoEntrada = new MovimentoDeEstoqueBO
            {
                CustoMedio = saldo.CustoMedio,
                DataEHora = DateTime.Now,
                DataReferencia = Quinzena.DataFinal,
                Historico = ("RETENÇÃO P/PGTO DE CUSTOS DE RECEPÇÃO " + Quinzena.Descricao).ToUpper(),
                IdItem = IdItemDeEstoque,
                IdLocal = transferencia.LocalDeDestino.Id,
                IdOrigem = Id,
                IdUnidadeDeMedida = ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = ItemDeEstoque.IdUnidade,
                IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Multiplo = 1,
                Natureza = "ENTRADA",
                NumeroDeVolumes = 1,
                Origem = "Retenção recepção entrada",
                Quantidade = RetencaoRecepcao,
                Repositorio = repositorio,
                Valor = movimentoSaida.Valor
            };

            listMovimentos.Add(movimentoEntrada);

            return listMovimentos;
        }

        /// <summary>
        /// Builds one accounting entry for a movement, normally the inbound transfer movement,
        /// valued at that movement's value. The company comes from the movement's storage location,
        /// and the date and history text come from the movement.
        /// </summary>
        public LancamentoContabilBO ContabilizaTransferenciaDeRetencao(MovimentoDeEstoqueBO movimentoDeEstoque, TransferenciaDeRetencaoDTO transferencia)
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = movimentoDeEstoque.DataReferencia,
                Historico = movimentoDeEstoque.Historico,
                IdAnoAgricola = transferencia.IdAnoAgricola,
                IdEmpresa = movimentoDeEstoque.LocalDeArmazenagem.IdEmpresa,
                IdOrigem = Id,
                Origem = "Retenção recepção entrada",
                Repositorio = repositorio,
                Valor = movimentoDeEstoque.Valor
            };

            // Debit goes to the accounting account of the item's stock group.
            var partidaDebito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                ValorDebito = movimentoDeEstoque.Valor
            };

            // Debit is added before credit; both carry the movement's value, so the entry
            // balances.
            lancamento.AdicionaPartida(partidaDebito);

            // Credit goes to the transfer's chosen account. The business unit is optional, and a
            // null UnidadeDeNegocio leaves IdUnidadeDeNegocios null through the ?. operator.
            var partidaCredito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = transferencia.ContaCredito.Id,
                IdUnidadeDeNegocios = transferencia.UnidadeDeNegocio?.Id,
                ValorCredito = movimentoDeEstoque.Valor
            };

            lancamento.AdicionaPartida(partidaCredito);

            return lancamento;
        }

        #endregion
    }
}

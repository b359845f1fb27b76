/*
 * Represents one fuel fill of a fixed-asset item, drawn from a stock item at a storage location,
 * and turns it into the records that follow from it: a stock movement or stock-card exit, a
 * balanced accounting entry and a supplier advance. Each property setter returns early on an
 * unchanged value and otherwise stores it and calls ln with the property name. The three id
 * setters for related records also drop the cached object, so the lazy getters reload it through
 * the repository. Atualiza fills the fields from a DTO and the session user, and Valida checks the
 * hour-meter/odometer reading. Contabiliza and GeraAdiantamentoAFornecedor take the
 * FichaDeEstoqueBO.Item built by BaixaEstoque once it carries its id, value and average cost, and
 * every method that reads repositorio needs it set first.
 */
namespace Domain.Frota
{
    using DataTransfer.DTO;
    using Domain.Administracao;
    using Domain.ContabilidadeGerencial;
    using Domain.Estoques;
    using Domain.Financeiro;
    using Domain.Imobilizado;
    using System;
    using System.Text;

    public class AbastecimentoDeCombustivelBO : BasicBO
    {
        /// <summary>
        /// Ids of the related records, each paired with a cached object below; the lazy getters
        /// treat 0 (or null for the fixed-asset item) as not informed.
        /// </summary>
        private int? idItemDeImobilizado;
        private int idLocalDeArmazenagem;
        private int idItemDeEstoque;

        /// <summary>
        /// Cached related objects, filled on the first read of the matching property and reset to
        /// null whenever the matching id changes, so the next read loads the record for the new id.
        /// </summary>
        private ItemDeImobilizadoBO itemDeImobilizado;
        private LocalDeArmazenagemBO localDeArmazenagem;
        private ItemDeEstoqueBO itemDeEstoque;

        private int idAnoAgricola;
        private DateTime dataReferencia;
        private decimal quantidade;
        /// <summary>
        /// A single reading used for hours or kilometres alike; Valida passes it with
        /// DataReferencia to the item's reading history.
        /// </summary>
        private int horimetroOdometro;
        private int? idOperacao;
        private int? idOperador;
        private int? idFazenda;
        private int idUsuario;
        private DateTime dataEHora;
        private string origem;
        private int? idOrigem;

        public int IdAnoAgricola
        {
            get => this.idAnoAgricola;
            set
            {
                // Equal values return here, so ln is reached only for a real change; every setter
                // in this class uses the same guard.
                if (this.idAnoAgricola == value)
                {
                    return;
                }

                this.idAnoAgricola = value;
                this.ln("IdAnoAgricola");
            }
        }

        public int IdLocalDeArmazenagem
        {
            get => this.idLocalDeArmazenagem;
            set
            {
                if (this.idLocalDeArmazenagem == value)
                {
                    return;
                }

                this.idLocalDeArmazenagem = value;
                this.ln("LocalDeArmazenagem");
                this.ln("IdLocalDeArmazenagem");
                // Dropping the cached location after the change makes LocalDeArmazenagem look up
                // the new id on its next read; ln is called with both the object and the id names.
                this.localDeArmazenagem = null;
            }
        }

        public int IdItemDeEstoque
        {
            get => this.idItemDeEstoque;
            set
            {
                if (this.idItemDeEstoque == value)
                {
                    return;
                }

                this.idItemDeEstoque = value;
                this.ln("ItemDeEstoque");
                this.ln("IdItemDeEstoque");
                // Same reset as for the location, so ItemDeEstoque reloads for the new id.
                this.itemDeEstoque = null;
            }
        }

        public int? IdItemDeImobilizado
        {
            get => this.idItemDeImobilizado;
            set
            {
                if (this.IdItemDeImobilizado == value)
                {
                    return;
                }

                this.idItemDeImobilizado = value;
                // Same reset, so ItemDeImobilizado reloads for the new id.
                this.itemDeImobilizado = null;
                this.ln("IdItemDeImobilizado");
            }
        }

        public DateTime DataReferencia
        {
            get => this.dataReferencia;
            set
            {
                if (this.dataReferencia == value)
                {
                    return;
                }

                this.dataReferencia = value;
                this.ln("DataReferencia");
            }
        }

        public decimal Quantidade
        {
            get => this.quantidade;
            set
            {
                if (this.quantidade == value)
                {
                    return;
                }

                this.quantidade = value;
                this.ln("Quantidade");
            }
        }

        public int HorimetroOdometro
        {
            get => this.horimetroOdometro;
            set
            {
                if (this.horimetroOdometro == value)
                {
                    return;
                }

                this.horimetroOdometro = value;
                this.ln("HorimetroOdometro");
            }
        }

        public int? IdOperacao
        {
            get => this.idOperacao;
            set
            {
                if (this.idOperacao == value)
                {
                    return;
                }

                this.idOperacao = value;
                this.ln("IdOperacao");
            }
        }

        public int? IdOperador
        {
            get => this.idOperador;
            set
            {
                if (this.idOperador == value)
                {
                    return;
                }

                this.idOperador = value;
                this.ln("IdOperador");
            }
        }

        public int? IdFazenda
        {
            get => this.idFazenda;
            set
            {
                if (this.idFazenda == value)
                {
                    return;
                }

                this.idFazenda = value;
                this.ln("IdFazenda");
            }
        }

        public int IdUsuario
        {
            get => this.idUsuario;
            set
            {
                if (this.idUsuario == value)
                {
                    return;
                }

                this.idUsuario = value;
                this.ln("IdUsuario");
            }
        }

        public DateTime DataEHora
        {
            get => this.dataEHora;
            set
            {
                if (this.dataEHora == value)
                {
                    return;
                }

                this.dataEHora = value;
                this.ln("DataEHora");
            }
        }

        public string Origem
        {
            get => this.origem;
            set
            {
                if (this.origem == value)
                {
                    return;
                }

                this.origem = value;
                this.ln("Origem");
            }
        }

        public int? IdOrigem
        {
            get => this.idOrigem;
            set
            {
                if (this.idOrigem == value)
                {
                    return;
                }

                this.idOrigem = value;
                this.ln("IdOrigem");
            }
        }

        /// <summary>
        /// Loads the fixed-asset item by id through the repository on the first read, caches it and
        /// gives it the same repository. Throws when the id is null, when the repository is missing
        /// or when no item is found.
        /// </summary>
        public ItemDeImobilizadoBO ItemDeImobilizado
        {
            get
            {
                // já foi carregada
                if (this.itemDeImobilizado != null)
                {
                    return this.itemDeImobilizado;
                }

                // sem o Id do item no imobilizado
                if (!this.idItemDeImobilizado.HasValue)
                {
                    throw new Exception("Abastecimento sem informação do item de imobilizado!");
                }

                // sem repositório
                if (this.repositorio == null)
                {
                    throw new Exception("Erro ao acessar repositório do imobilizado!");
                }

                // faz a consulta
                this.itemDeImobilizado = this.repositorio.ItensDoImobilizado.Consulta(this.idItemDeImobilizado.Value);
                
                // não encontrado
                if (this.itemDeImobilizado == null)
                {
                    throw new Exception("Item de imobilizado não encontrado!");
                }

                // associa o repositório
                this.itemDeImobilizado.Repositorio = this.repositorio;

                // retorna o item de imobilizado
                return this.itemDeImobilizado;
            }
        }

        /// <summary>
        /// Same lazy pattern as ItemDeImobilizado, but the id is a plain int, so a value of 0
        /// throws instead of being looked up.
        /// </summary>
        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                // já foi carregado
                if (this.localDeArmazenagem != null)
                {
                    return this.localDeArmazenagem;
                }

                // sem informação do local de armazenagem
                if (this.idLocalDeArmazenagem == default)
                {
                    throw new Exception("Abastecimento sem informação do local de armazenagem!");
                }

                // sem repositório
                if (this.repositorio == null)
                {
                    throw new Exception("Erro ao acessar repositório dos locais de armazenagem!");
                }

                // lê o local
                this.localDeArmazenagem = this.repositorio.LocaisDeArmazenagem.ConsultaLocal(this.idLocalDeArmazenagem);

                // não foi possível encontrar o local
                if (this.localDeArmazenagem == null)
                {
                    throw new Exception("Local de armazenagem não encontrado!");
                }

                // associa o repositório
                this.localDeArmazenagem.Repositorio = this.repositorio;

                // retorna o local de armazenagem
                return this.localDeArmazenagem;
            }
        }

        /// <summary>
        /// Same pattern for the stock item. GeraMovimentoDeEstoque reads the itemDeEstoque field
        /// directly and depends on this getter having run earlier in its initializer.
        /// </summary>
        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                // já foi carregado
                if (this.itemDeEstoque != null)
                {
                    return this.itemDeEstoque;
                }

                // falta o Id do item de estoque
                if (this.idItemDeEstoque == default)
                {
                    throw new Exception("Abastecimento sem informação do item de estoque!");
                }

                // sem repositório
                if (this.repositorio == null)
                {
                    throw new Exception("Erro ao acessar repositório dos itens de estoque!");
                }
                
                // faz a consulta
                this.itemDeEstoque = this.repositorio.ItensDeEstoque.Consulta(this.idItemDeEstoque);

                // não foi possível carregar o item de estoque
                if (this.itemDeEstoque == null)
                {
                    throw new Exception("Item de estoque não encontrado!");
                }

                // associa o repositório
                this.itemDeEstoque.Repositorio = this.repositorio;

                // retorna o item de estoque
                return this.itemDeEstoque;
            }
        }

        /// <summary>
        /// Copies the DTO through the setters, so unchanged values are skipped. DataEHora is
        /// stamped with the current time, and IdUsuario comes from the session user rather than the
        /// DTO, so repositorio must be set before the call.
        /// </summary>
        public void Atualiza(AbastecimentoDeCombustivelDTO abastecimentoDTO)
        {
            this.DataEHora = DateTime.Now;
            this.DataReferencia = abastecimentoDTO.DataReferencia;
            this.HorimetroOdometro = abastecimentoDTO.HorimetroOdometro;
            this.IdAnoAgricola = abastecimentoDTO.IdAnoAgricola;
            this.IdFazenda = abastecimentoDTO.IdFazenda;
            this.IdItemDeEstoque = abastecimentoDTO.IdItemDeEstoque;
            // The fixed-asset id comes from the nested DTO object. When that object is null the id
            // becomes null and, if it differed, the cached item is dropped.
            this.IdItemDeImobilizado = abastecimentoDTO.ItemDeImobilizado?.Id;
            this.IdLocalDeArmazenagem = abastecimentoDTO.IdLocalDeArmazenagem;
            this.IdOperacao = abastecimentoDTO.IdOperacao;
            this.IdOperador = abastecimentoDTO.IdOperador;
            this.IdOrigem = abastecimentoDTO.IdOrigem;
            this.IdUsuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id;
            this.Origem = abastecimentoDTO.Origem;
            this.Quantidade = abastecimentoDTO.Quantidade;
            this.TimeStamp = abastecimentoDTO.TimeStamp;
        }

        /// <summary>
        /// Checks the reading only when the system parameter HORIMETRO_OBRIGATORIO_ABASTECIMENTOS
        /// is true, the fill is for a fixed-asset item and that item has a reading history. The
        /// check itself is delegated to historico.Valida with this fill's reference date and
        /// reading.
        /// </summary>
        public void Valida()
        {
            StringBuilder sb = new StringBuilder();

            // caso seja necessário informar o horímetro/odômetro nos abastecimentos
            if (this.repositorio.ParametrosDeSistema.ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_ABASTECIMENTOS"))
            {
                // caso o abastecimento seja de item do imobilizado
                if (this.IdItemDeImobilizado.HasValue)
                {
                    // consulta histórico de horímetros/odômetros do item do imobilizado
                    HistoricoDeHorimetroOdometroBO historico = this.repositorio.HistoricosDeHorimetrosOdometros.ConsultaHistorico(this.IdItemDeImobilizado.Value);

                    // exite um histórico para o item
                    if (historico != null)
                    {
                        // valida o histórico
                        historico.Valida(this.DataReferencia, this.HorimetroOdometro);
                    }
                }
            }

            // caso exista algum problema
            if (sb.Length > 0)
            {
                // lança exceção
                throw new Exception(sb.ToString());
            }
        }

        /// <summary>
        /// Values the exit from the current balance of the item at the location. When the fill
        /// takes exactly the balance quantity, it uses the balance's Valor. Otherwise it uses
        /// quantity × CustoMedio rounded to 2 places, so 30 L at 5.50 gives 165.00. The movement's
        /// CustoMedio is then valor / Quantidade to 4 places, here 165.00 / 30 = 5.5000. In the
        /// initializer, Historico reads ItemDeEstoque before IdUnidadeDeMedida reads the
        /// itemDeEstoque field, and that order is what loads the field.
        /// </summary>
        public MovimentoDeEstoqueBO GeraMovimentoDeEstoque()
        {
            // consulta o saldo atual do item no local
            SaldoDeEstoqueBO saldo = this.repositorio.SaldosDeEstoque.ConsultaSaldoAtual(this.IdLocalDeArmazenagem, this.IdItemDeEstoque, default(int?));

            // estão abastecendo com o item inteiro
            decimal valor = (this.Quantidade == saldo.Quantidade) ? saldo.Valor : decimal.Round(this.Quantidade *saldo.CustoMedio, 2);

            // gera o movimento de estoque
            return new MovimentoDeEstoqueBO
            {
                // custo médio = custo total do movimento / quantidade
                CustoMedio = decimal.Round(valor / this.Quantidade, 4),
                DataEHora = this.DataEHora,
                DataReferencia = this.DataReferencia,
                Historico = $"ABASTECIMENTO DE {this.ItemDeImobilizado.Descricao} COM {this.Quantidade:0.00} LITROS DE {this.ItemDeEstoque.Nome}",
                IdItem = this.IdItemDeEstoque,
                IdLocal = this.IdLocalDeArmazenagem,
                IdOrigem = this.Id,
                IdUnidadeDeMedida = this.itemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = this.itemDeEstoque.IdUnidade,
                IdUsuario = this.IdUsuario,
                Multiplo = decimal.One,
                Natureza = "SAIDA",
                NumeroDeVolumes = this.Quantidade,
                NumeroDocumento = Convert.ToString(this.Id),
                Origem = "AbastecimentoDeCombustivel",
                Quantidade = this.Quantidade,
                Valor = valor,
                Repositorio = this.repositorio,
            };
        }

        /// <summary>
        /// Builds the stock-card exit with quantity, units and history, but sets no value.
        /// DataEHora is the time of the call and the user is the session user, not the ones stored
        /// on this fill. Contabiliza and GeraAdiantamentoAFornecedor later read Id, ValorMovimento
        /// and CustoMedio from the item they receive. Reading ItemDeImobilizado for the history
        /// makes this throw for a fill without a fixed-asset item.
        /// </summary>
        public FichaDeEstoqueBO.Item BaixaEstoque()
        {
            // consulta o usuário da sessão
            UsuarioBO usuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao();
            
            // gera o movimento de estoque
            return new FichaDeEstoqueBO.Item
            {
                DataEHora = DateTime.Now,
                DataReferencia = this.DataReferencia,
                Historico = $"ABASTECIMENTO DE {this.ItemDeImobilizado.Descricao} COM {this.Quantidade:0.00} LITROS DE {this.ItemDeEstoque.Nome}",
                IdItemDeEstoque = this.IdItemDeEstoque,
                IdOrigem = this.Id,
                IdUnidadeDeMedida = this.ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = this.ItemDeEstoque.IdUnidade,
                IdUsuario = usuario.Id,
                Multiplo = decimal.One,
                Natureza = "SAIDA",
                NumeroDeVolumes = this.Quantidade,
                NumeroDocumento = Convert.ToString(this.Id),
                Origem = "AbastecimentoDeCombustivel",
                QuantidadeMovimento = this.Quantidade,
                Repositorio = this.repositorio
            };
        }

        /// <summary>
        /// Builds the accounting entry for a stock exit: one debit partida of ValorMovimento to the
        /// given account and one credit partida of the same amount, then runs lancamento.Valida
        /// before returning. The company comes from the storage location. The entry is tied to the
        /// stock movement through Origem "MovimentoDeEstoque" and IdOrigem = baixaDeEstoque.Id, not
        /// to this fill.
        /// </summary>
        public LancamentoContabilBO Contabiliza(FichaDeEstoqueBO.Item baixaDeEstoque, int idContaDebito, int? idCentroDeCusto)
        {
            LancamentoContabilBO lancamento = new LancamentoContabilBO
            {
                DataReferencia = this.DataReferencia,
                Historico = baixaDeEstoque.Historico,
                IdAnoAgricola = this.IdAnoAgricola,
                IdEmpresa = this.LocalDeArmazenagem.IdEmpresa,
                IdOrigem = baixaDeEstoque.Id,
                NumeroDocumento = baixaDeEstoque.NumeroDocumento,
                Origem = "MovimentoDeEstoque",
                Repositorio = this.repositorio,
                Valor = baixaDeEstoque.ValorMovimento
            };

            // The cost centre is optional. Without it, or when it is not found, the business unit
            // is null. The rural property stays null when the location has no state registration
            // or no principal property.
            LancamentoContabilBO.Partida partidaDebito = new LancamentoContabilBO.Partida
            {
                IdCentroDeCustos = idCentroDeCusto,
                IdContaContabil = idContaDebito,
                IdImovelRural = this.LocalDeArmazenagem.InscricaoEstadualBO?.ImovelPrincipal?.Id,
                IdUnidadeDeNegocios = idCentroDeCusto.HasValue ? this.repositorio.CentrosDeCustos.Consulta(idCentroDeCusto.Value)?.IdUnidade : default(int?),
                Quantidade = this.Quantidade,
                Repositorio = this.repositorio,
                ValorDebito = baixaDeEstoque.ValorMovimento
            };

            // adiciona débito
            lancamento.AdicionaPartida(partidaDebito);

            // The credit side uses the stock item's group account, so ItemDeEstoque must load and
            // have a GrupoDeEstoque.
            LancamentoContabilBO.Partida partidaCredito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = this.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                Repositorio = this.repositorio,
                ValorCredito = baixaDeEstoque.ValorMovimento
            };

            // adiciona crédito
            lancamento.AdicionaPartida(partidaCredito);

            // valida o lançamento
            lancamento.Valida();

            // retorna o lançamento
            return lancamento;
        }

        /// <summary>
        /// Prices the fuel as average cost plus a percentage margin read from
        /// MARGEM_FORNECIMENTO_COMBUSTIVEIS. A parameter of 10 gives margem 0.10, so a cost of 5.00
        /// becomes 5.50 per litre and 30 litres give a Valor of 165.00. Valor is not rounded here,
        /// while the history shows the price to 2 places. The advance is a DEBITO on the given
        /// account, numbered "Abastecimento {Id}". Its history reads
        /// ItemDeImobilizado.Proprietario, so the fill needs a fixed-asset item.
        /// </summary>
        public AdiantamentoAFornecedorBO GeraAdiantamentoAFornecedor(FichaDeEstoqueBO.Item baixaDeEstoque, ContaDeAdiantamentoBO contaDeAdiantamento)
        {
            // margem de lucro a fornecedor por litro de combustível
            decimal margem = this.repositorio.ParametrosDeSistema.ValorDeParametroAsDecimal("MARGEM_FORNECIMENTO_COMBUSTIVEIS") / 100;

            // calcula o preço unitário = (pmv + margem)
            decimal precoUnitario = baixaDeEstoque.CustoMedio * (decimal.One + margem);

            // gera o adiantamento
            return new AdiantamentoAFornecedorBO
            {
                CustoMedio = baixaDeEstoque.CustoMedio,
                Data = this.DataReferencia,
                DataEHora = this.DataEHora,
                Historico = $"ADIANTAMENTO DE {this.Quantidade:#,##0.##} LITROS DE {this.ItemDeEstoque?.Nome} A R$ {precoUnitario:0.00}/LITRO A {this.ItemDeImobilizado.Proprietario.Nome}",
                IdAbastecimentoDeCombustivel = this.Id,
                IdAnoAgricola = this.IdAnoAgricola,
                IdContaDeAdiantamento = contaDeAdiantamento.Id,
                IdItemDeEstoque = this.IdItemDeEstoque,
                IdLocalArmazenagem = this.IdLocalDeArmazenagem,
                IdUnidadeDeNegocio = this.LocalDeArmazenagem.IdUnidadeDeNegocio,
                IdUsuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Natureza = "DEBITO",
                NumeroDocumento = $"Abastecimento {this.Id}",
                PrecoUnitario = precoUnitario,
                Quantidade = this.Quantidade,
                Repositorio = this.repositorio,
                Tipo = "Combustível",
                Valor = (this.Quantidade * precoUnitario)
            };
        }
    }
}

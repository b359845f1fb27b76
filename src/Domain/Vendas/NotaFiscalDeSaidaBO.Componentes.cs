/*
 * Defines the parts that hang off an outgoing fiscal note: line items, installments, volumes,
 * events, referenced notes and the origin-field entries of an item. Items load their unit, storage
 * location and lot from the repository on first read, and keep their origin-field percentages
 * summing to 100 as entries are added or removed. The item, installment, volume, event and
 * referenced-note types each expose a NotaChanged handler; when the note raises PropertyChanged
 * for "Id" or "Repositorio", the handler copies the note's key or repository into the part, so
 * these flow down only if the handler was subscribed to the note. Item.Valida and Duplicata.Valida
 * gather every rule breach into one message and throw it as a single exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Data.SqlTypes;
using Domain;
using Domain.Administracao;
using Domain.Estoques;
using Domain.ContabilidadeGerencial;
using Domain.entity;
using Domain.PlanejamentoAgricola;
using Constants;


namespace Domain.Vendas
{
    public partial class NotaFiscalDeSaidaBO : BasicBO
    {
        #region Nested Classes

        public partial class Item : BasicBO
        {
            /// <summary>
            /// Getter-only and created with the object, so the list itself is never null. Change it
            /// through AdicionaLavouraDeOrigem and RemoveLavouraDeOrigem so that the event
            /// subscriptions and the percentage split stay in step with its contents.
            /// </summary>
            public List<LavouraDeOrigem> LavourasDeOrigem { get; } = new List<LavouraDeOrigem>();

            /// <summary>
            /// Returns null when no unit id is set. Otherwise it queries the repository on the
            /// first read and reuses the cached instance on later reads. A missing record throws,
            /// naming the id, instead of returning null.
            /// </summary>
            public UnidadeDeMedidaBO UnidadeDeMedida
            {
                get
                {
                    if (this.idUnidadeDeMedida == null)
                        return null;
                    if (unidadeDeMedida == null)
                    {
                        // Buscar no banco de dados
                        unidadeDeMedida = repositorio.UnidadesDeMedida.ConsultaUnidade((int)idUnidadeDeMedida);
                        if (unidadeDeMedida == null)
                            throw new Exception(String.Format("Unidade de medida {0} não encontrada!", this.idUnidadeDeMedida.Value));
                        // Gives the loaded unit this item's repository only when it has none of
                        // its own, so that its own lazy lookups can work.
                        unidadeDeMedida.Repositorio = unidadeDeMedida.Repositorio ?? this.repositorio;
                    }
                    return unidadeDeMedida;
                }
            }
            /// <summary>
            /// Notification is raised only when the new value differs by Object.Equals, so
            /// assigning the same instance again fires no event.
            /// </summary>
            public MovimentoDeEstoqueBO MovimentoDeEstoque
            {
                get { return movimentoDeEstoque; }
                set
                {
                    var self = this;
                    if (Object.Equals(this.movimentoDeEstoque, value))
                        return;
                    this.movimentoDeEstoque = value;
                    self.OnPropertyChanged(TNotaFiscalDeSaida.MovimentoDeEstoque);
                }
            }
            /// <summary>
            /// Unlike UnidadeDeMedida, a missing record yields null here instead of throwing. A
            /// null result is not cached, so every later read queries the repository again until a
            /// location is found.
            /// </summary>
            public LocalDeArmazenagemBO LocalDeArmazenagem
            {
                get
                {
                    if (localDeArmazenagem != null)
                        return localDeArmazenagem;
                    if (idLocalDeArmazenagem == null)
                        return null;

                    localDeArmazenagem = this.repositorio.LocaisDeArmazenagem.ConsultaLocal((int)this.idLocalDeArmazenagem);
                    if (localDeArmazenagem != null)
                        localDeArmazenagem.Repositorio = localDeArmazenagem.Repositorio == null ? this.repositorio : localDeArmazenagem.Repositorio;
                    return localDeArmazenagem;
                }
            }
            /// <summary>
            /// Finds the confirmation item whose IdItemDeNota equals this item's Id. Nota must be
            /// set, and the note must have a confirmation or this throws. If no item matches, the
            /// field stays null and the search runs again on the next read.
            /// </summary>
            public ConfirmacaoDeEntregaBO.Item ItemDeConfirmacaoDeEntrega
            {
                get 
                {
                    if (this.itemDeConfirmacaoDeEntrega == null)
                    {
                        if (this.Nota.ConfirmacaoDeEntrega == null)
                            throw new Exception("Confirmação de entrega não encontrada!");
                        this.itemDeConfirmacaoDeEntrega = this.Nota.ConfirmacaoDeEntrega.Itens.FirstOrDefault(i => i.IdItemDeNota == this.Id);
                    }
                    return this.itemDeConfirmacaoDeEntrega;
                }
            }
            /// <summary>
            /// Loads the lot by idLote on first read and caches it. It then hands over this item's
            /// repository when the lot has none.
            /// </summary>
            public LoteDeEstoqueBO Lote
            {
                get
                {
                    if (this.lote != null)
                        return this.lote;
                    if (this.idLote == null)
                        return null;
                    else
                    {
                        this.lote = this.repositorio.LotesDeEstoque.ConsultaLote((int)this.idLote);
                        this.lote.Repositorio = this.lote.Repositorio ?? this.repositorio;
                        return this.lote;
                    }
                }
            }

            /// <summary>
            /// Stamps the entry with this item's Id and repository, then subscribes it to this
            /// item's PropertyChanged so it hears later changes. Percentages are then recomputed
            /// over the whole list. Adding the same instance twice lists it twice and subscribes
            /// its handler twice.
            /// </summary>
            public void AdicionaLavouraDeOrigem(LavouraDeOrigem lavoura)
            {
                this.LavourasDeOrigem.Add(lavoura);
                lavoura.IdItemDeNota = this.Id;
                lavoura.Repositorio = this.repositorio;
                this.PropertyChanged += lavoura.ItemDeNotaChanged;
                this.calculaPercentagemDasLavourasDeOrigem();
            }

            /// <summary>
            /// Adds one entry at a time, so percentages are recomputed after each addition. Only
            /// the split left by the final pass matters.
            /// </summary>
            public void AdicionaLavourasDeOrigem(IEnumerable<LavouraDeOrigem> lavouras)
            {
                foreach (var lavoura in lavouras)
                {
                    this.AdicionaLavouraDeOrigem(lavoura);
                }
            }

            /// <summary>
            /// Detaches the handler and recomputes even when the entry was not in the list. Once
            /// the list is empty, the recompute returns early and leaves the removed entries'
            /// percentages as they were.
            /// </summary>
            public void RemoveLavouraDeOrigem(LavouraDeOrigem lavoura)
            {
                this.LavourasDeOrigem.Remove(lavoura);
                this.PropertyChanged -= lavoura.ItemDeNotaChanged;
                this.calculaPercentagemDasLavourasDeOrigem();
            }

            /// <summary>
            /// Passing LavourasDeOrigem itself would change the list while it is being enumerated,
            /// and List&lt;T&gt; then throws InvalidOperationException. Pass a copy instead.
            /// </summary>
            public void RemoveLavourasDeOrigem(IEnumerable<LavouraDeOrigem> lavouras)
            {
                foreach (var lavoura in lavouras)
                {
                    this.RemoveLavouraDeOrigem(lavoura);
                }
            }

            /// <summary>
            /// Appends a line for each broken rule and throws once at the end, so the caller sees
            /// every problem together. The one exception is a unit without a kg conversion factor
            /// on a fixed-price contract, which throws at once. The vertical "Agrícola" makes a
            /// stock item mandatory even when no storage location is set.
            /// </summary>
            public void Valida(string vertical, NotaFiscalDeSaidaBO nota)
            {
                var errosDeValidacao = new StringBuilder();

                // A stock item is required when the item moves stock, which is signalled by a
                // storage location, or when the vertical is agricultural. An id of zero counts as
                // missing.
                if ((this.IdLocalDeArmazenagem != null || vertical == "Agrícola") && (this.IdItem == null || this.IdItem == 0))
                    errosDeValidacao.AppendLine("Item de estoque inválido!");
                if (this.Especificacoes == null || this.Especificacoes.Trim().Length == 0)
                    errosDeValidacao.AppendLine("Especificação inválida!");
                if (this.IdUnidadeDeMedida == null || this.IdUnidadeDeMedida == 0)
                    errosDeValidacao.AppendLine("Unidade de medida inválida!");

                // Accounting rules apply only when the nature of operation is contabilizável.
                // Outgoing notes need a credit coding and incoming notes a debit coding. When the
                // account demands a cost center, the business-unit check is skipped; the business
                // unit is required only for accounts that demand it and do not demand a cost
                // center.
                if (nota.NaturezaDeOperacao.IsContabilizavel)
                {
                    if (nota.IsSaida)
                    {
                        if (nota.IsDevolucao)
                        {
                            // On an outgoing return, an item that moves stock may leave the credit
                            // account empty. The cost-center and business-unit checks below still
                            // run whenever a credit account is present.
                            bool temLote = IdLocalDeArmazenagem != null;   // Indica que movimenta estoque
                            bool temContaCredito = this.CodificacaoDoCredito != null && this.CodificacaoDoCredito.IdContaContabil > 0;
                            if (!temLote && !temContaCredito)
                                errosDeValidacao.AppendLine("Conta de crédito não informada!");
                            // Reading ContaContabil goes through the coding's own lookup, which is
                            // why NotaChanged hands the coding this item's repository.
                            if (temContaCredito && this.CodificacaoDoCredito.ContaContabil.ExigeCentroDeCustos && this.CodificacaoDoCredito.IdCentroDeCusto == null)
                                errosDeValidacao.AppendLine("Centro de custo não informado!");
                            if (temContaCredito && !this.CodificacaoDoCredito.ContaContabil.ExigeCentroDeCustos && this.CodificacaoDoCredito.ContaContabil.ExigeUnidadeDeNegocios && this.CodificacaoDoCredito.IdUnidadeDeNegocio == null)
                                errosDeValidacao.AppendLine("Unidade de negócio não informada!");
                        }
                        else
                        {
                            // Ordinary outgoing items must always carry a credit account with an
                            // id above zero.
                            bool temContaCredito = this.CodificacaoDoCredito != null && this.CodificacaoDoCredito.IdContaContabil > 0;
                            if (!temContaCredito)
                                errosDeValidacao.AppendLine("Conta de crédito não informada!");
                            if (temContaCredito && this.CodificacaoDoCredito.ContaContabil.ExigeCentroDeCustos && this.CodificacaoDoCredito.IdCentroDeCusto == null)
                                errosDeValidacao.AppendLine("Centro de custo não informado!");
                            if (temContaCredito && !this.CodificacaoDoCredito.ContaContabil.ExigeCentroDeCustos && this.CodificacaoDoCredito.ContaContabil.ExigeUnidadeDeNegocios && this.CodificacaoDoCredito.IdUnidadeDeNegocio == null)
                                errosDeValidacao.AppendLine("Unidade de negócio não informada!");
                        }
                    }
                    else
                    {
                        // Incoming notes apply the same three checks to the debit coding.
                        bool temContaDebito = this.CodificacaoDoDebito != null && this.CodificacaoDoDebito.IdContaContabil > 0;
                        if (!temContaDebito)
                            errosDeValidacao.AppendLine("Conta de débito não informada!");
                        if (temContaDebito && this.CodificacaoDoDebito.ContaContabil.ExigeCentroDeCustos && this.CodificacaoDoDebito.IdCentroDeCusto == null)
                            errosDeValidacao.AppendLine("Centro de custo não informado!");
                        if (temContaDebito && !this.CodificacaoDoDebito.ContaContabil.ExigeCentroDeCustos && this.CodificacaoDoDebito.ContaContabil.ExigeUnidadeDeNegocios && this.CodificacaoDoDebito.IdUnidadeDeNegocio == null)
                            errosDeValidacao.AppendLine("Unidade de negócio não informada!");
                    }
                }

                // Only some natures of operation make the contract mandatory. When a contract is
                // present, the price and balance checks below run whatever the nature is.
                if (nota.NaturezaDeOperacao.IsContratoDeVendaObrigatorio && this.IdContratoDeVendaDeGraos == null)
                    errosDeValidacao.AppendLine("Contrato de venda não informado!");
                if (this.ContratoDeVendaDeGraos != null)
                {
                    // The session user's profile decides whether the price and volume checks may
                    // be overridden, through functionalities 880 and 988.
                    var usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();
                    // A fixed-price contract stores a price per kg, so the unit price is converted
                    // before comparing. Example: ValorUnitario 90 in a unit with
                    // FatorDeConversaoParaKg 60 gives 1.5 per kg. That is compared with
                    // PrecoPorKg, both rounded to 4 decimals, and a difference is reported only
                    // when the profile has no permission for functionality 880.
                    if (this.ContratoDeVendaDeGraos.Tipo == Constants.Constants.TipoDeContratoDeVendaDeGraos.PrecoFixo)
                    {
                        // The conversion divides by this factor, so a null or zero factor stops
                        // validation immediately with its own exception.
                        if (UnidadeDeMedida.FatorDeConversaoParaKg == null || UnidadeDeMedida.FatorDeConversaoParaKg == 0)
                            throw new Exception("A unidade " + UnidadeDeMedida.Abreviatura + " não possui fator de conversão para Kg!");
                        var preco = ValorUnitario / UnidadeDeMedida.FatorDeConversaoParaKg;
                        if (Decimal.Round(preco.Value, 4) != Decimal.Round(ContratoDeVendaDeGraos.PrecoPorKg, 4) &&
                            repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 880) == null)
                            errosDeValidacao.AppendLine("O preço unitário informado difere do preço que consta no contrato!");
                    }

                    // Loads below the minimum taken from system parameters are left out of the
                    // delivered total. IsPesoEClassificacaoNaOrigem picks which load list counts
                    // as delivered: expedited loads or confirmed loads.
                    int quantidadeMinima = this.repositorio.ParametrosDeSistema.ValorDeParametroAsInt("QTDE_MINIMA_ENTREGA_CONTRATOS");
                    // Finds this note's own load among the contract's loads, one of type "NF
                    // Saída" whose document id is this note's id, so that a note already saved is
                    // not counted twice. When no load matches, the amount is 0.
                    decimal volumeConfirmadoNaNota = this.ContratoDeVendaDeGraos.IsPesoEClassificacaoNaOrigem
                                       ? this.ContratoDeVendaDeGraos.CargasExpedidas.Where(c => c.TipoDeDocumento == "NF Saída" && c.IdDocumento == this.IdNota).FirstOrDefault()?.Quantidade ?? 0
                                       : this.ContratoDeVendaDeGraos.CargasConfirmadas.Where(c => c.TipoDeDocumento == "NF Saída" && c.IdDocumento == this.IdNota).FirstOrDefault()?.Quantidade ?? 0;
                    var volumeConfirmado = this.ContratoDeVendaDeGraos.IsPesoEClassificacaoNaOrigem
                                           ? this.ContratoDeVendaDeGraos.CargasExpedidas.Where(c => c.Quantidade >= quantidadeMinima).Sum(c => c.Quantidade)
                                           : this.ContratoDeVendaDeGraos.CargasConfirmadas.Where(c => c.Quantidade >= quantidadeMinima).Sum(c => c.Quantidade);
                    // Example: VolumeNegociado 100000 and qualifying loads of 30000 and 50000, the
                    // 50000 belonging to this note. With PesoEmKg 55000 the projection is 80000 −
                    // 50000 + 55000 = 85000, which passes. With PesoEmKg 75000 it reaches 105000
                    // and is rejected unless the profile holds functionality 988. A weight below
                    // the minimum adds nothing.
                    if ((volumeConfirmado - volumeConfirmadoNaNota + (this.PesoEmKg >= quantidadeMinima ? this.PesoEmKg : 0)) > this.ContratoDeVendaDeGraos.VolumeNegociado &&
                        repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 988) == null)
                        errosDeValidacao.AppendLine("Quantidade superior ao saldo a entregar do contrato!");
                }

                // Every collected message goes into one exception, one message per line.
                if (errosDeValidacao.Length > 0)
                    throw new Exception(errosDeValidacao.ToString());
            }

            /// <summary>
            /// Splits the item among its origin fields in proportion to each Quantidade, rounded to
            /// 2 decimals. Example: three entries of 1 each give 33.33 apiece, a sum of 99.99, so
            /// the last entry gets the remaining 0.01 and becomes 33.34. An empty list or a zero
            /// total leaves the existing percentages unchanged and avoids a division by zero.
            /// </summary>
            private void calculaPercentagemDasLavourasDeOrigem()
            {
                if (this.LavourasDeOrigem == null || !this.LavourasDeOrigem.Any())
                    return;

                var quantidadeTotal = this.LavourasDeOrigem.Sum(l => l.Quantidade);
                if (quantidadeTotal == 0)
                    return;

                foreach (var lavoura in this.LavourasDeOrigem)
                {
                    lavoura.Percentagem = Decimal.Round(lavoura.Quantidade / quantidadeTotal * 100, 2); // determino as percentagens
                }
                var restantes = 100 - this.LavourasDeOrigem.Sum(l => l.Percentagem);
                this.LavourasDeOrigem.Last().Percentagem += restantes; // ajusto a última para a soma fechar 100%
            }

            /// <summary>
            /// Subscribed to the note's PropertyChanged. "Id" copies the note's key into IdNota.
            /// "Repositorio" takes the note's repository and passes it on to both accounting
            /// codings. The sender must be a NotaFiscalDeSaidaBO; any other sender makes the
            /// as-cast yield null and the property access throw. Other property names are ignored.
            /// </summary>
            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdNota = (sender as NotaFiscalDeSaidaBO).Id;
                        break;
                    case "Repositorio":
                        this.repositorio = (sender as NotaFiscalDeSaidaBO).Repositorio;
                        if (this.CodificacaoDoCredito != null)
                            this.CodificacaoDoCredito.Repositorio = this.repositorio;
                        if (this.CodificacaoDoDebito != null)
                            this.CodificacaoDoDebito.Repositorio = this.repositorio;
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// An installment of the note. Each setter compares the old and new values and raises
        /// PropertyChanged only on a real change, using the names from TDuplicata.
        /// </summary>
        public class Duplicata : BasicBO
        {
            private int idNota;
            /// <summary>
            /// Kept in step with the note's key by NotaChanged.
            /// </summary>
            public int IdNota
            {
                get { return idNota; }
                set
                {
                    var self = this;
                    if (idNota == value)
                        return;
                    idNota = value;
                    self.OnPropertyChanged(TDuplicata.IdNota);
                }
            }
            /// <summary>
            /// Filled in by ContaAReceberChanged once the linked receivable gets its Id.
            /// </summary>
            private int idContaAReceber;
            public int IdContaAReceber
            {
                get { return idContaAReceber; }
                set
                {
                    var self = this;
                    if (idContaAReceber == value)
                        return;
                    idContaAReceber = value;
                    self.OnPropertyChanged(TDuplicata.IdContaAReceber);
                }
            }
            private string numeroParcela;
            public string NumeroParcela
            {
                get { return numeroParcela; }
                set
                {
                    var self = this;
                    if ((this.numeroParcela == value))
                        return;
                    this.numeroParcela = value;
                    self.OnPropertyChanged(TDuplicata.NumeroParcela);
                }
            }
            /// <summary>
            /// Checked by Valida against the range SQL datetime can store.
            /// </summary>
            private System.DateTime dataVencimento;
            public System.DateTime DataVencimento
            {
                get { return dataVencimento; }
                set
                {
                    var self = this;
                    if (DateTime.Equals(dataVencimento, value))
                        return;
                    dataVencimento = value;
                    self.OnPropertyChanged(TDuplicata.DataVencimento);
                }
            }
            private decimal valorPrincipal;
            public decimal ValorPrincipal
            {
                get { return valorPrincipal; }
                set
                {
                    var self = this;
                    if (Decimal.Equals(valorPrincipal, value))
                        return;
                    valorPrincipal = value;
                    self.OnPropertyChanged(TDuplicata.ValorPrincipal);
                }
            }
            private decimal valorDosAcrescimosAReceber;
            public decimal ValorDosAcrescimosAReceber
            {
                get { return valorDosAcrescimosAReceber; }
                set
                {
                    var self = this;
                    if (Decimal.Equals(valorDosAcrescimosAReceber, value))
                        return;
                    valorDosAcrescimosAReceber = value;
                    self.OnPropertyChanged(TDuplicata.ValorDosAcrescimosAReceber);
                }
            }
            private decimal valorDosDescontosAAplicar;
            public decimal ValorDosDescontosAAplicar
            {
                get { return valorDosDescontosAAplicar; }
                set
                {
                    var self = this;
                    if (Decimal.Equals(valorDosDescontosAAplicar, value))
                        return;
                    valorDosDescontosAAplicar = value;
                    self.OnPropertyChanged(TDuplicata.ValorDosDescontosAAplicar);
                }
            }
            private decimal valorDasRetencoes;
            public decimal ValorDasRetencoes
            {
                get { return valorDasRetencoes; }
                set
                {
                    var self = this;
                    if (Decimal.Equals(valorDasRetencoes, value))
                        return;
                    valorDasRetencoes = value;
                    self.OnPropertyChanged(TDuplicata.ValorDasRetencoes);
                }
            }
            /// <summary>
            /// Nullable, so a missing business unit is null and is kept apart from zero.
            /// </summary>
            private int? idUnidadeDeNegocio;
            public int? IdUnidadeDeNegocio
            {
                get { return idUnidadeDeNegocio; }
                set
                {
                    var self = this;
                    if (Nullable<Int32>.Equals(idUnidadeDeNegocio, value))
                        return;
                    idUnidadeDeNegocio = value;
                    self.OnPropertyChanged(TDuplicata.IdUnidadeDeNegocio);
                }
            }
            private int? idPrevisao;
            public int? IdPrevisao
            {
                get { return idPrevisao; }
                set
                {
                    var self = this;
                    if (Nullable<Int32>.Equals(idPrevisao, value))
                        return;
                    idPrevisao = value;
                    self.OnPropertyChanged(TDuplicata.IdPrevisao);
                }
            }

            /// <summary>
            /// The due date must lie strictly inside the SqlDateTime range, so default(DateTime)
            /// and the exact minimum and maximum are all rejected. ValorPrincipal must be above
            /// zero. Additions, discounts and withholdings are not checked here. Both failures can
            /// come back together in one exception.
            /// </summary>
            public void Valida()
            {
                var msg = new StringBuilder();

                // Vencimento incorreto
                if (this.DataVencimento <= SqlDateTime.MinValue.Value || this.DataVencimento >= SqlDateTime.MaxValue.Value) //For¡ar mensagem de Vencto Incorreto!
                    msg.AppendLine("Vencimento incorreto!");

                // Valores incorretos
                if (this.ValorPrincipal <= 0)
                    msg.AppendLine("Valor incorreto!");

                // Throws only after both checks have run, so the caller gets every message at
                // once.
                if (msg.Length > 0)
                    throw new Exception(msg.ToString());
            }

            /// <summary>
            /// Same pattern as the item's handler: "Id" sets IdNota and "Repositorio" replaces the
            /// repository. The sender must be the note.
            /// </summary>
            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdNota = (sender as NotaFiscalDeSaidaBO).Id;
                        break;
                    case "Repositorio":
                        this.repositorio = (sender as NotaFiscalDeSaidaBO).Repositorio;
                        break;
                    default: break;
                }
            }

            /// <summary>
            /// Meant to be subscribed to the linked receivable, so that a receivable saved after
            /// this installment still has its new Id copied across. Only "Id" is handled.
            /// </summary>
            public void ContaAReceberChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdContaAReceber = (sender as ContaAReceber).Id;
                        break;
                    default: break;
                }
            }

        }

        /// <summary>
        /// Packaging data of the note. Quantity and weights are nullable so they can be left blank.
        /// Setters notify only on a real change.
        /// </summary>
        public class Volume : BasicBO
        {
            private int idNota;
            public int IdNota
            {
                get { return idNota; }
                set
                {
                    var self = this;
                    if (idNota == value)
                        return;
                    idNota = value;
                    self.OnPropertyChanged(TVolume.IdNota);
                }
            }
            /// <summary>
            /// Compared with Nullable.Equals, so a change from null to a value, or back, also
            /// raises PropertyChanged.
            /// </summary>
            private Nullable<int> quantidade;
            public Nullable<int> Quantidade
            {
                get { return quantidade; }
                set
                {
                    var self = this;
                    if (Nullable<Int32>.Equals(quantidade, value))
                        return;
                    quantidade = value;
                    self.OnPropertyChanged(TVolume.Quantidade);
                }
            }
            private string especie;
            public string Especie
            {
                get { return especie; }
                set
                {
                    var self = this;
                    if ((this.especie == value))
                        return;
                    this.especie = value;
                    self.OnPropertyChanged(TVolume.Especie);
                }
            }
            private Nullable<decimal> pesoBruto;
            public Nullable<decimal> PesoBruto
            {
                get { return pesoBruto; }
                set
                {
                    var self = this;
                    if (Nullable<Decimal>.Equals(pesoBruto, value))
                        return;
                    pesoBruto = value;
                    self.OnPropertyChanged(TVolume.PesoBruto);
                }
            }
            private Nullable<decimal> pesoLiquido;
            public Nullable<decimal> PesoLiquido
            {
                get { return pesoLiquido; }
                set
                {
                    var self = this;
                    if (Nullable<Decimal>.Equals(pesoLiquido, value))
                        return;
                    pesoLiquido = value;
                    self.OnPropertyChanged(TVolume.PesoLiquido);
                }
            }

            /// <summary>
            /// Copies the note's key and repository when the note raises "Id" or "Repositorio". The
            /// sender must be the note.
            /// </summary>
            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdNota = (sender as NotaFiscalDeSaidaBO).Id;
                        break;
                    case "Repositorio":
                        this.repositorio = (sender as NotaFiscalDeSaidaBO).Repositorio;
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// A recorded event on the note: status code, event type and name, protocol number,
        /// timestamp and XML content. Each setter raises PropertyChanged only when its value
        /// changes.
        /// </summary>
        public class Evento : BasicBO
        {
            private int idNota;
            public int IdNota
            {
                get { return idNota; }
                set
                {
                    var self = this;
                    if (idNota == value)
                        return;
                    idNota = value;
                    self.OnPropertyChanged(TEvento.IdNota);
                }
            }
            private string codigoSituacao;
            public string CodigoSituacao
            {
                get { return codigoSituacao; }
                set
                {
                    var self = this;
                    if ((this.codigoSituacao == value))
                        return;
                    this.codigoSituacao = value;
                    self.OnPropertyChanged(TEvento.CodigoSituacao);
                }
            }
            private string tipoDeEvento;
            public string TipoDeEvento
            {
                get { return tipoDeEvento; }
                set
                {
                    var self = this;
                    if ((this.tipoDeEvento == value))
                        return;
                    tipoDeEvento = value;
                    self.OnPropertyChanged(TEvento.TipoDeEvento);
                }
            }
            private string nomeEvento;
            public string NomeEvento
            {
                get { return nomeEvento; }
                set
                {
                    var self = this;
                    if ((this.nomeEvento == value))
                        return;
                    nomeEvento = value;
                    self.OnPropertyChanged(TEvento.NomeEvento);
                }
            }
            private string numeroProtocolo;
            public string NumeroProtocolo
            {
                get { return numeroProtocolo; }
                set
                {
                    var self = this;
                    if ((this.numeroProtocolo == value))
                        return;
                    this.numeroProtocolo = value;
                    self.OnPropertyChanged(TEvento.NumeroProtocolo);
                }
            }
            private System.DateTime dataEHora;
            public System.DateTime DataEHora
            {
                get { return dataEHora; }
                set
                {
                    var self = this;
                    if (DateTime.Equals(dataEHora, value))
                        return;
                    dataEHora = value;
                    self.OnPropertyChanged(TEvento.DataEHora);
                }
            }
            /// <summary>
            /// Holds the event's XML as a plain string. This class does not parse or validate it.
            /// </summary>
            private string arquivoXml;
            public string ArquivoXml
            {
                get { return arquivoXml; }
                set
                {
                    var self = this;
                    if ((this.arquivoXml == value))
                        return;
                    this.arquivoXml = value;
                    self.OnPropertyChanged(TEvento.ArquivoXml);
                }
            }

            /// <summary>
            /// Keeps IdNota and the repository in step with the owning note through its
            /// PropertyChanged.
            /// </summary>
            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdNota = (sender as NotaFiscalDeSaidaBO).Id;
                        break;
                    case "Repositorio":
                        this.repositorio = (sender as NotaFiscalDeSaidaBO).Repositorio;
                        break;
                    default: break;
                }
            }

        }

        // NF-e de referencia e Cupom Fiscal Eletronico de referencia, onde uma informação comum é a chave de acesso
        public class NotaReferenciada : BasicBO
        {
            private int idNota;
            public int IdNota
            {
                get { return idNota; }
                set
                {
                    var self = this;
                    if (idNota == value)
                        return;
                    idNota = value;
                    self.OnPropertyChanged(TNotaReferenciada.IdNota);
                }
            }
            /// <summary>
            /// Stored exactly as given, with no check on length or format at this level.
            /// </summary>
            private string chaveDeAcesso;
            public string ChaveDeAcesso
            {
                get { return chaveDeAcesso; }
                set
                {
                    var self = this;
                    if ((this.chaveDeAcesso == value))
                        return;
                    this.chaveDeAcesso = value;
                    self.OnPropertyChanged(TNotaReferenciada.ChaveDeAcesso);
                }
            }

            /// <summary>
            /// Same link to the owning note as the other parts: "Id" and "Repositorio" are copied
            /// across, and every other property name is ignored.
            /// </summary>
            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdNota = (sender as NotaFiscalDeSaidaBO).Id;
                        break;
                    case "Repositorio":
                        this.repositorio = (sender as NotaFiscalDeSaidaBO).Repositorio;
                        break;
                    default: break;
                }
            }
        }

        public partial class LavouraDeOrigem : BasicBO
        {
            /// <summary>
            /// Private state of one origin-field entry. Item.AdicionaLavouraDeOrigem sets its
            /// IdItemDeNota and Repositorio, and the item's percentage split reads its Quantidade
            /// and writes its Percentagem.
            /// </summary>
            private int idLavoura;
            private LavouraBO lavoura;
            private int idItemDeNota;
            private int idOrigem;
            private decimal quantidade;
            private decimal percentagem;
        }
        #endregion
    }
}

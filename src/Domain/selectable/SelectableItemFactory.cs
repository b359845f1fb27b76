/*
 * Turns domain objects, DTOs and proxies into SelectableItem entries for selection lists through
 * overloads of Cria, chosen by the compiler from the argument's static type. Every overload except
 * Cria(string) copies the argument's Id, puts a display text in Caption and stores the argument
 * itself in Objeto, so a list can show text and later return the original object. Cria(string)
 * instead numbers items from a counter held by the factory instance, and the pesagem overload
 * builds its Caption from several fields. A null argument to an object overload throws
 * NullReferenceException when its Id is read.
 */
using System;
using Constants.VO;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.ControleAgricola;
using Domain.entity;
using Domain.PlanejamentoAgricola;

namespace Domain.selectable
{
    /// <summary>Cria o item de seleção de cada tipo de objeto: o id do objeto, o texto exibido e o próprio objeto.</summary>
    public class SelectableItemFactory
    {
        /// <summary>
        /// Starts at 0 and only grows, as nothing resets it; a factory reused for a second list
        /// continues from where the first stopped, e.g. Ids 3 and 4 after 0 to 2.
        /// </summary>
        private int posicaoDoNome; // posição do próximo nome na lista montada por esta fábrica

        /// <summary>
        /// Post-increment returns the current value and then advances it: three calls give Ids 0, 1
        /// and 2. The name is both Caption and Objeto; a null name gives an item whose Caption and
        /// ToString are null, with no exception.
        /// </summary>
        public SelectableItem Cria(string nome)
        {
            return new SelectableItem { Id = posicaoDoNome++, Caption = nome, Objeto = nome };
        }

        /// <summary>
        /// Typical overload: Id and Nome are copied and the DTO itself is kept as Objeto, so after
        /// a selection the caller can cast Objeto back to ItemDeEstoqueDTO.
        /// </summary>
        public SelectableItem Cria(ItemDeEstoqueDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(LocalDeArmazenagemDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(EmpresaDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(UnidadeDeNegocioDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(CentroDeCustoDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(OrcamentoProxy proxy)
        {
            // Caption is Numero turned into text by Convert.ToString, which follows the current
            // culture, rather than a name field.
            return new SelectableItem { Id = proxy.Id, Caption = Convert.ToString(proxy.Numero), Objeto = proxy };
        }

        public SelectableItem Cria(UsuarioDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(UnidadeDeMedidaDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(ClienteFornecedorProxy proxy)
        {
            return new SelectableItem { Id = proxy.Id, Caption = proxy.Nome, Objeto = proxy };
        }

        public SelectableItem Cria(ClienteFornecedorDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(ModeloDeDocumentoDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(GrupoDeEstoqueDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(EventosDeFolhaDePagamentoDTO.Evento evento)
        {
            return new SelectableItem { Id = evento.Id, Caption = evento.Nome, Objeto = evento };
        }

        public SelectableItem Cria(ContaCorrenteDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(AnoAgricolaDTO dto)
        {
            // Caption uses the AnoFormatado text rather than a name.
            return new SelectableItem { Id = dto.Id, Caption = dto.AnoFormatado, Objeto = dto };
        }

        public SelectableItem Cria(CulturaDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(DeterminacaoDeUmidadeDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(CategoriaDeClienteFornecedorDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(TipoDeDocumento tipo)
        {
            // Caption comes from Tipo, not Nome.
            return new SelectableItem { Id = tipo.Id, Caption = tipo.Tipo, Objeto = tipo };
        }

        /// <summary>
        /// Fazenda, FazendaProxy and FazendaBO each keep their own object in Objeto, so code
        /// reading Objeto must cast to whichever type was passed; the same holds for the
        /// ClienteFornecedor DTO and proxy.
        /// </summary>
        public SelectableItem Cria(Fazenda fazenda)
        {
            return new SelectableItem { Id = fazenda.Id, Caption = fazenda.Nome, Objeto = fazenda };
        }

        public SelectableItem Cria(FazendaProxy proxy)
        {
            return new SelectableItem { Id = proxy.Id, Caption = proxy.Nome, Objeto = proxy };
        }

        public SelectableItem Cria(TalhaoProxy proxy)
        {
            return new SelectableItem { Id = proxy.Id, Caption = proxy.Nome, Objeto = proxy };
        }

        public SelectableItem Cria(GenericoVO vo)
        {
            return new SelectableItem { Id = vo.Id, Caption = vo.Nome, Objeto = vo };
        }

        public SelectableItem Cria(TabelaDeClassificacaoDeGraosDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(BudgetProxy proxy)
        {
            return new SelectableItem { Id = proxy.Id, Caption = proxy.Nome, Objeto = proxy };
        }

        public SelectableItem Cria(DocumentosVinculadosDTO.Item documento)
        {
            // Caption comes from Descricao.
            return new SelectableItem { Id = documento.Id, Caption = documento.Descricao, Objeto = documento };
        }

        public SelectableItem Cria(LocalDePecuariaDTO dto)
        {
            return new SelectableItem { Id = dto.Id, Caption = dto.Nome, Objeto = dto };
        }

        public SelectableItem Cria(HierarquiaDeContasDoBudgetDTO.Conta conta)
        {
            return new SelectableItem { Id = conta.Id, Caption = conta.Nome, Objeto = conta };
        }

        public SelectableItem Cria(BalancaProxy proxy)
        {
            return new SelectableItem { Id = proxy.Id, Caption = proxy.Nome, Objeto = proxy };
        }

        public SelectableItem Cria(CategoriaDeImobilizado categoria)
        {
            return new SelectableItem { Id = categoria.Id, Caption = categoria.Nome, Objeto = categoria };
        }

        public SelectableItem Cria(CentroDeCusto centro)
        {
            // Unlike the CentroDeCustoDTO overload, which shows Nome, this one shows the entity's
            // Caption.
            return new SelectableItem { Id = centro.Id, Caption = centro.Caption, Objeto = centro };
        }

        public SelectableItem Cria(FazendaBO bo)
        {
            return new SelectableItem { Id = bo.Id, Caption = bo.Nome, Objeto = bo };
        }

        public SelectableItem Cria(CulturaBO bo)
        {
            return new SelectableItem { Id = bo.Id, Caption = bo.Nome, Objeto = bo };
        }

        public SelectableItem Cria(OperacaoAgricolaBO bo)
        {
            return new SelectableItem { Id = bo.Id, Caption = bo.Nome, Objeto = bo };
        }

        /// <summary>Pesagem identificada pelo ticket, pela data e hora e pelo peso da entrada ou da saída (<paramref name="isSaida"/>).</summary>
        public SelectableItem Cria(SumariosDePesagensDTO.Pesagem pesagem, bool isSaida)
        {
            // isSaida picks the exit time and weight, otherwise the entry ones. With a numeric
            // ticket 7 and weight 12345, the caption starts 007 and ends 12,345 Kg under comma
            // grouping, or 12.345 Kg under a culture that groups with dots, since string.Format
            // uses the current culture; the / and : in the date pattern likewise become that
            // culture's separators. A ticket of 1234 stays 1234, because 000 only pads and never
            // truncates.
            return new SelectableItem
            {
                Id = pesagem.Id,
                Caption = string.Format("{0:000} - {1:dd/MM/yyyy HH:mm} - {2} - {3:#,##0} Kg",
                                        pesagem.NumeroDoTicket,
                                        isSaida ? pesagem.DataEHoraDaSaida : pesagem.DataEHoraDaEntrada,
                                        pesagem.PrimeiraPlaca,
                                        isSaida ? pesagem.PesoNaSaida : pesagem.PesoNaEntrada),
                Objeto = pesagem
            };
        }
    }
}
